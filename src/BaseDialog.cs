using System;
using UnityEngine;

/// <summary>
/// Base of the game's own dialogs: a title, a content text, and confirm and cancel, each of which
/// tells its listeners and hides the dialog (it stays, to be shown again with SetActive).
/// </summary>
public class BaseDialog : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel ContentLabel;

	public event Action<GameObject> Confirmed;
	public event Action<GameObject> Cancelled;

	string content;

	public string Content
	{
		get { return content; }
		set
		{
			content = value;
			if (ContentLabel != null)
			{
				ContentLabel.text = content;
			}
		}
	}

	protected virtual void Start()
	{
		if (ContentLabel != null && content != null)
		{
			ContentLabel.text = content;
		}
	}

	protected virtual void ConfirmClicked()
	{
		KjSoundMaster.Decide();
		if (Confirmed != null)
		{
			Confirmed(gameObject);
		}
		gameObject.SetActive(false);
	}

	protected virtual void CancelClicked()
	{
		KjSoundMaster.CloseMenu();
		if (Cancelled != null)
		{
			Cancelled(gameObject);
		}
		gameObject.SetActive(false);
	}
}
