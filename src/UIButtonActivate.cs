using UnityEngine;

/// <summary>
/// Very simple button that can be used to activate or deactivate the specified game objects when it gets clicked.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	/// <summary>
	/// Target object to activate or deactivate.
	/// </summary>
	
	public GameObject target;
	
	/// <summary>
	/// Whether the referenced target will be activated, or deactivated.
	/// </summary>
	
	public bool state = true;
	
	/// <summary>
	/// Toggle the targeted object(s).
	/// </summary>
	
	void OnClick ()
	{
		// Sets target to state on every click, so it is not a toggle. Without a target nothing
		// happens.
		if (target != null) NGUITools.SetActive(target, state);
	}
}
