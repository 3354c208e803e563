using UnityEngine;
using System;
/// <summary>
/// used in TutorialUIPanel;
/// need for: 
///		CardOpen;
///		CardFusing;
///		Education at planetquest;
///	
///	Using:
///	UIComponent.Clicked += SomeDelegateMethods;
/// </summary>
public class TutorialComponent : MonoBehaviour {

	public event System.Action Clicked;
	
	/// <summary>
	/// Handlers are cleared after one call, so each subscription fires at most once.
	/// </summary>
	void OnClick(){
		if(Clicked != null){
			Clicked();
			Clicked = null;
		}
	}
}
