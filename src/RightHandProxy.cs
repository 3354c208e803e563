/*
 * Copies the model's right-hand bone pose onto this object after animation each frame.
 */
using UnityEngine;

public class RightHandProxy : MonoBehaviour 
{
	public	PlayerModelGenerator	ModelGenerator;
	Transform	target;
	Transform	localTransform;

	void Start()
	{
		target = ModelGenerator.ModelHelper.RightHandBone;
		localTransform = transform;
	}

	void LateUpdate()
	{
		if( target == null )
			return;
		localTransform.position = target.position;
		localTransform.rotation = target.rotation;
	}
}
