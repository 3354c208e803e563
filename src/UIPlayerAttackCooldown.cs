/*
 * Shows a radial cooldown sprite that follows the object tagged Player, converted to NGUI screen
 * space each LateUpdate. SetRatio hides the sprite at 0, at 1 and outside that range.
 */
using UnityEngine;

public class UIPlayerAttackCooldown : MonoBehaviour
{
	public UISprite RadialSprite;
	
	Transform targetTransform;
	
	Transform localTransform;
	
	public Vector3 PosOffset = Vector3.zero;
	
	
	void Start ()
	{
		localTransform = transform;
		targetTransform = GameObject.FindGameObjectWithTag("Player").transform;
	}
	
	public void SetRatio (float ratio)
	{
		RadialSprite.enabled = (ratio > 0 && ratio < 1);
		RadialSprite.fillAmount = ratio;
	}
	
	void LateUpdate ()
	{
		localTransform.position = UITextPopUpManager.GetNGUIPos(targetTransform.position + PosOffset);
	}
}
