/*
 * One row in the support list. The BaseSupport setter shows the new icon for unread entries and a
 * shortened first line as the title. A click shows the busy panel, fetches the full entry, reloads
 * the row with it and passes it to Clicked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Support : MonoBehaviour
{
	public UISprite NewIcon;
	public System.Action<BaseSupport> Clicked;

	public UILabel TitleLabel;

	private BaseSupport bs;

	public BaseSupport BaseSupport
	{
		set
		{
			bs = value;

			if (bs != null)
			{
				NewIcon.gameObject.SetActive(bs.read_flg == 0);

				string title = bs.word.Split('\n')[0];
				// A first line longer than 22 characters is cut to 20 plus "..."; a 25-character
				// line shows 23 characters, while 21 or 22 characters stay whole.
				TitleLabel.text = title.Length > 22 ? title.Substring(0, 20) + "..." :  title;
			}
		}
	}

	void OnClick()
	{
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		StartCoroutine(GetSupportRoutine());
	}

	private IEnumerator GetSupportRoutine()
	{
		yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.GetSupport(bs.id),
			(json) =>
				{
					DebugHelper.Log("GetSupport(): " + json);

					List<BaseSupport> list = global::BaseSupport.JsonToList(json);
					if (list.Count > 0)
					{
						BaseSupport = list[0];
					}

					if (Clicked != null)
					{
						Clicked(bs);
					}
				}, true));

		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
	}
}
