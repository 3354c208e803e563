/*
 * Holds a reference to the select button.
 */
using UnityEngine;

public class BottomPanelEducation : MonoBehaviour {
    public GameObject SelectButton;
}
