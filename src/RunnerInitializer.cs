using UnityEngine;

/// <summary>
/// Awake has an empty body, so this component has no effect.
/// </summary>
public class RunnerInitializer : MonoBehaviour {

	// Use this for initialization
	void Awake () 
    {
	}
}
