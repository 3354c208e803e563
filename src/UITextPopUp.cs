/*
 * Pop-up label that sits in NGUI space over a world point plus PosOffset, following
 * TargetTransform when one is set. SetInitPos reactivates it and restarts its tweens; after
 * TimeToLive seconds LateUpdate starts the fade-out, and AutoDisable deactivates the object once
 * the fades end.
 */
using UnityEngine;

public class UITextPopUp : MonoBehaviour
{
	public Transform TargetTransform;
	Transform localTransform;

	public bool StickToScreen = false;

	AutoDisable autoDisable;
	float timer = 0;
	public float TimeToLive = 1.0f;

	public Vector3 LastWorldPos = Vector3.zero;
	public Vector3 PosOffset = Vector3.up;

	void Start()
	{
		localTransform = transform;
		if (autoDisable == null) {
			autoDisable = GetComponent<AutoDisable> ();
		}
	}
	

	public void SetInitPos (Vector3 worldPos)
	{
		gameObject.SetActive(true);
		enabled = true;

		if (autoDisable == null) {
			autoDisable = GetComponent<AutoDisable>();
		}
		// Keeps the object active until DestroyObj schedules its timed disable.
		autoDisable.AutoDisableObject = false;
		
		var tweenList = GetComponentsInChildren<UITweener>();
		foreach (var tween in tweenList) {
			tween.enabled = true;
			tween.ResetToBeginning();
			tween.PlayForward();
		}
		
		LastWorldPos = worldPos;
		transform.position = UITextPopUpManager.GetNGUIPos(LastWorldPos + PosOffset);
		
		timer = 0;
	}
	
	void DestroyObj()
	{
		float maxDelay = 0;
		
		var tweeners = GetComponentsInChildren<TweenAlpha>();
		foreach (var tweener in tweeners) {
			tweener.PlayReverse();
			// The longest delay and duration among the tweens, so every fade ends first.
			maxDelay = Mathf.Max(maxDelay, tweener.delay + tweener.duration);
		}
		
		// Disabling this component stops LateUpdate, so DestroyObj runs once per showing.
		enabled = false;
		
		autoDisable.SetTimedDisable(maxDelay);
	}

	void LateUpdate()
	{
		if (TargetTransform != null) {
			LastWorldPos = TargetTransform.position;
		}
		
		// With StickToScreen and no target, the position set in SetInitPos is kept, so the label
		// stays fixed on screen while the camera moves.
		if (!StickToScreen || TargetTransform != null) {
			localTransform.position = UITextPopUpManager.GetNGUIPos(LastWorldPos + PosOffset);
		}
		
		timer += Time.deltaTime;
		if (timer >= TimeToLive) {
			DestroyObj();
		}
	}
}
