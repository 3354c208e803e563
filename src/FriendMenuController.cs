/*
 * Handles the friend menu's buttons. Each click plays the decide sound, then loads the friend list
 * or accept scene, or opens a search dialog under the scene's UIRoot.
 */
using System;
using Common;
using UnityEngine;

public class FriendMenuController : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void FriendListButtonClick()
	{
		KjSoundMaster.Decide();
		Application.LoadLevel("FriendList");
	}

	public void FriendAcceptButtonClick()
	{
		KjSoundMaster.Decide();
		Application.LoadLevel("FriendAccept");
	}

	public void SearchFriendButtonClick()
	{
		KjSoundMaster.Decide();
		// Only one dialog exists at a time; Unity's null check also turns true after the dialog is
		// destroyed, so a later click creates it again.
		if (this.SeachFriendDialog == null)
		{
			this.SeachFriendDialog = (UnityEngine.Object.Instantiate(this.SearchFrinedDialogPrefab) as GameObject);
			PrefabController.SetParent(this.SeachFriendDialog, UnityEngine.Object.FindObjectOfType<UIRoot>().gameObject);
		}
	}

	public UISprite NewButton;

	public GameObject SearchFrinedDialogPrefab;

	private GameObject SeachFriendDialog;
}
