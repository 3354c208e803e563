/*
 * Holds scene references for one player model, read by the IK, rope attack and blink code.
 */
using UnityEngine;

public class ModelHelper : MonoBehaviour {
	public IKAnimator[] IKAnimators;
	public Renderer ArmRenderer;
	public Transform RopeOriginPoint;
	public TweenMeshAlpha BodyAlphaController;
	public Transform RightHandBone;
}
