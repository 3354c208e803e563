/*
 * Support screen. Start requests the support list and builds one Support row per entry under the
 * child UIGrid, and each row's Clicked fills and opens the shared detail dialog. A hint label
 * shows when no rows were built. The send button works only while the input has text, and
 * SendClick posts that text through AddSupportRoutine, which shows a confirmation and clears the
 * input.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using Prime31;
using UnityEngine;

public class SupportPanel : MonoBehaviour
{
	public GameObject SMessagePrefab;
	
	public UIInput InputLabel;
	public UISprite SendButton;

	public bool SendButtonEnabled
	{
		set
		{
			// The collider is looked up on first use and cached, because Start already sets this
			// property.
			if (boxcollider == null)
			{
				boxcollider = SendButton.GetComponent<BoxCollider>();
			}

			boxcollider.enabled = value;

			Color color = SendButton.color;

			// A disabled button keeps its color at half opacity; an enabled one is fully opaque.
			SendButton.color = new Color(color.r, color.g, color.b, value ? 1.0f : 0.5f);
		}
	}
	public SupportDetailDialog Dialog;
	public UITopOnChild TopOnChild;
	public UILabel NoSupportHintLabel;

	private BoxCollider boxcollider;
	private List<Support> supports = new List<Support>();

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(GetSupportListRoutine());

		SendButtonEnabled = false;
		
		EventDelegate.Add(InputLabel.onChange, () => SendButtonEnabled = !string.IsNullOrEmpty(InputLabel.value));
	}
	
	private IEnumerator GetSupportListRoutine()
	{
		yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.GetSupportList(1, 50), (json) =>
        {
			DebugHelper.Log("GetSupportList(): " + json);
			
			List<BaseSupport> list = BaseSupport.JsonToList(json);
			
			UIGrid grid = GetComponentInChildren<UIGrid>();
			
			foreach (BaseSupport bs in list)
			{
				GameObject itemObject = Instantiate(SMessagePrefab) as GameObject;
				Common.PrefabController.SetParent(itemObject, grid.gameObject);
				
				Support support = itemObject.GetComponent<Support>();
				support.BaseSupport = bs;
				support.Clicked = (detail) =>
				{
					Dialog.BaseSupport = detail;
					Dialog.gameObject.SetActive(true);
				};
				
				supports.Add(support);
			}
			
			// The hint label depends on the rows built, so a reply that yields no entries shows
			// it.
			NoSupportHintLabel.gameObject.SetActive(supports.Count == 0);
			
			grid.repositionNow = true;
			// Once the grid has laid out the new rows, TopOnChild recenters the view.
			grid.onReposition = () => TopOnChild.Recenter();
        }, true));

		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

		// The input is cleared after the list call ends, together with hiding the busy panel.
		InputLabel.value = string.Empty;
    }
	
	private void SendClick()
	{
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		StartCoroutine(AddSupportRoutine(InputLabel.value));
	}

	private IEnumerator AddSupportRoutine(string text)
	{
		yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.AddSupport(text), json =>
		{
			CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

			DebugHelper.Log("AddSupport(): " + json);
			
			KjConfirmDialog dlg = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);

            dlg.Title = Localization.instance.Get("SUPPORT_SENDOK_TITLE");
			dlg.Content = Localization.instance.Get("SUPPORT_SENDOK_CONTENT");

			dlg.ConfirmButton.GetComponentInChildren<UILabel>().text = Localization.instance.Get("SUPPORT_SENDOK_BUTTON");
		}, true));

		InputLabel.value = string.Empty;

		// The busy panel is hidden again after the call, whether or not the callback ran and hid
		// it.
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }
}
