/*
 * Moves the object along a quadratic Bézier curve toward a viewport-relative target computed once
 * in Awake. It keeps its particles emitting and destroys itself 1.2 seconds after the travel time.
 */
using UnityEngine;

public class CardFX : MonoBehaviour {
	private float timer = 0;
	public ParticleSystem localParticleSys;
	public Vector3 From = Vector3.zero;

	public Vector2 ToPosRatio = Vector2.zero;
	public Vector3 To = Vector3.zero;

	Vector3 Middle = Vector3.zero;
	public float TimeToDestination = 0.5f;
	// Use this for initialization
	void Awake () {
		From = transform.position;
		// ToPosRatio is in viewport units; for example, (1,1) is the UI camera's top-right corner.
		To = UICamera.mainCamera.ViewportToWorldPoint(ToPosRatio);
		To.z = 0;

		localParticleSys.enableEmission = false;

		Middle = (To - From) / 2;
	}
	
	// Update is called once per frame
	void Update () {
		if (timer < TimeToDestination) {
			transform.position = MathHelper.MTH_QuadracticBezierCurve_PosGet(From, Middle, To, timer / TimeToDestination);
		}
		localParticleSys.enableEmission = true;
		localParticleSys.gameObject.SetActive(true); 


		if (timer > TimeToDestination+1.2f) {
			Destroy(gameObject);
		}
		timer += Time.deltaTime;
	}
}
