/*
 * Shows a number of star icons that matches a rarity value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StarPanel : MonoBehaviour {

	public IList<StartIcon> Stars = new List<StartIcon>();

    public int Rarity {
        set {
            for (int i = 0; i < Stars.Count; ++i) {
                Stars[i].gameObject.SetActive(false);
            }
            // Clamps to the list size: Rarity 7 with five stars shows five, and zero or a negative
            // value shows none.
            int shown = value > Stars.Count ? Stars.Count : value;
            for (int i = 0; i < shown; ++i){
                Stars[i].gameObject.SetActive(true);
            }
        }
    }

    void Start() {
        Stars = GetComponentsInChildren<StartIcon>();
    }
}
