using UnityEngine;

/// <summary>
/// One row of the mail box: the mail's title, what is attached, and a mark while it is unread.
/// Its receive button opens the mail through the MailListManager above it.
/// </summary>
public class MailData : MonoBehaviour
{
	public UILabel TitleLabel;
	public UILabel AttachLabel;
	public GameObject NewIcon;

	BaseMail mail;

	public BaseMail BaseMail
	{
		get { return mail; }
		set
		{
			mail = value;
			TitleLabel.text = mail.title;
			AttachLabel.text = mail.AttachText;
			NewIcon.SetActive(mail.readFlag == 0);
		}
	}

	/// <summary>
	/// The mail has been read.
	/// </summary>
	public void ReadFinish()
	{
		mail.readFlag = 1;
		NewIcon.SetActive(false);
	}

	void GetButtonClick()
	{
		GetComponentInParent<MailListManager>().GetButtonClick(mail);
	}
}
