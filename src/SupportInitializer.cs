/*
 * Hides the support detail dialog when the scene starts, so it appears only after an entry is
 * chosen.
 */
using UnityEngine;

public class SupportInitializer : BaseInitializer
{
	public SupportPanel SupportPanel;
	public SupportDetailDialog Dialog;
	
	// Use this for initialization
	void Start ()
	{
		Dialog.gameObject.SetActive(false);
	}
}
