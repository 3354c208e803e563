using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The news panel of the main menu: the notices of login/getInformation.php, newest last, and a
/// close button. Closed runs when it closes.
/// </summary>
public class InformationController : MonoBehaviour
{
	public UILabel InformationLabel;

	public System.Action Closed;

	void Start()
	{
		StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.GetInformation(), ShowInformation));
	}

	void ShowInformation(string json)
	{
		StringBuilder text = new StringBuilder();
		foreach (Dictionary<string, object> notice in JsonHelper.GetEntryList(json))
		{
			if (text.Length > 0)
			{
				text.Append("\n\n");
			}
			text.Append(JsonHelper.GetString(notice, "title")).Append("\n").Append(JsonHelper.GetString(notice, "description"));
		}
		InformationLabel.text = text.ToString();
	}

	void CloseButtonClick()
	{
		KjSoundMaster.CloseMenu();
		if (Closed != null)
		{
			Closed();
		}
		Destroy(gameObject);
	}
}
