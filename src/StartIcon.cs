/*
 * Marker component that StarPanel collects from its children as star icons.
 */
using UnityEngine;

public class StartIcon : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
