using System;
using UnityEngine;

/// <summary>
/// The opened mail: its text and what is attached, with receive, delete and close. Any of them
/// closes it for good, so that the mail box can open the next one.
/// </summary>
public class MailConfirm : BaseDialog
{
	public UILabel ItemLabel;

	public Action confirmed;
	public Action deleted;

	public BaseMail Mail
	{
		set
		{
			Content = value.message;
			ItemLabel.text = value.AttachText;
		}
	}

	protected override void ConfirmClicked()
	{
		base.ConfirmClicked();
		if (confirmed != null)
		{
			confirmed();
		}
		Destroy(gameObject);
	}

	void DeleteClicked()
	{
		if (deleted != null)
		{
			deleted();
		}
		Destroy(gameObject);
	}

	protected override void CancelClicked()
	{
		base.CancelClicked();
		Destroy(gameObject);
	}
}
