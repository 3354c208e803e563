/*
 * Shakes the object along local x with a sine wave whose amplitude drops linearly to zero, also in
 * edit mode; DoShake restarts it and alwaysShake holds full amplitude.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Shaker : MonoBehaviour
{

	public bool alwaysShake = false;

	public float frequency = 0.01f;
	public float amplitude = 1f;
	public float fade = 0.01f;
	private float curAmp = 0;
	private float curPhase = 0;


	public bool isShaking 
	{ 
		get
		{
			if ( curAmp == 0 ) return false; 
			else return true; 
		} 
	}


	public void DoShake() { curAmp = amplitude; }

	// Update is called once per frame
	void Update() 
	{
		if ( alwaysShake ) curAmp = amplitude;
		if ( curAmp <= 0 ) 
		{
			curAmp = 0; 
			return; 
		} 

		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Sin( curPhase ) * curAmp;
		transform.localPosition = pos;

		curPhase += frequency * Time.deltaTime;
		// With amplitude 1 and fade 0.01, the shake lasts 100 seconds.
		curAmp -= fade * Time.deltaTime;
	}        

}
