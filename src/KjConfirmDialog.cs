/*
 * Creates, shows and closes a modal confirm dialog under the UIRoot. Show instantiates an OK or
 * OK/Cancel prefab, hides the loading panel while remembering whether it was visible and in which
 * alpha mode, and sets the static DialogOpend flag. Callers then set Title, Content and the
 * Confirmd or Cancelled callbacks. A button click clears the flag, runs its callback, plays the
 * tween in reverse and destroys the dialog when the tween finishes.
 */
using System;
using UnityEngine;

/// <summary>
/// 確認ウインドウ
/// </summary>
public class KjConfirmDialog : MonoBehaviour
{
	private const string PrefabDialog = "Prefabs/KjConfirmDialog";
	private const string PrefabDialogShop = "Prefabs/KjConfirmDialogShop";
	public static bool DialogOpend = false;
	private const string PrefabOKDialog = "Prefabs/KjConfirmOKDialog";
	private const string PrefabOKDialogShop = "Prefabs/KjConfirmOKDialogShop";

	protected CommunicatingPanel.ALPHA_MODE LoadingAlphaMode
		= CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT;

	protected bool Isloading;

	// instaceを生やす種別
	public enum DialogMode
	{
		OK,
		OKCancel,
	}

	// ウインドウタイトル
	public UILabel TitleLabel;
	// ウインドウ内容
	public UILabel ContentLabel;
	// OKボタン
	public UISprite ConfirmButton;
	// キャンセルボタン
	public UISprite CancelButton;
	// モーダル
	public UITweener Tweener;

	public Action Confirmd;

	public Action Cancelled;

	private void OnDestroy()
	{
		this.TitleLabel = null;
		this.ContentLabel = null;
		this.ConfirmButton = null;
		this.CancelButton = null;
		this.Tweener = null;
		this.Confirmd = null;
		this.Cancelled = null;
	}

	public static KjConfirmDialog Show(DialogMode mode)
	{

		KjSoundMaster.OpenMenu();

		GameObject confirmDialgObject = null;
		switch (mode)
		{
		case DialogMode.OK:
			// Tries AssetLoader first and falls back to the Resources copy when that gives no
			// GameObject; a mode without a case leaves the object null, so Show returns null.
			confirmDialgObject = Instantiate(AssetLoader.LoadAsset(
				PrefabOKDialog, true)) as GameObject;

			if (confirmDialgObject == null)
			{
				confirmDialgObject = Instantiate(Resources.Load<UnityEngine.Object>(PrefabOKDialog)) as GameObject;
			}
			break;
		case DialogMode.OKCancel:
			confirmDialgObject = Instantiate(AssetLoader.LoadAsset(
				PrefabDialog, true)) as GameObject;

			if (confirmDialgObject == null)
			{
				confirmDialgObject = Instantiate(Resources.Load<UnityEngine.Object>(PrefabDialog)) as GameObject;
			}
			break;
		default:
			break;
		}

		if (confirmDialgObject)
		{
			Common.PrefabController.SetParent(
				confirmDialgObject,
				FindObjectOfType<UIRoot>().gameObject);

			KjConfirmDialog confirmDialog = confirmDialgObject.GetComponent<KjConfirmDialog>();
			if(confirmDialog)
			{
				// Saved so that OKClicked can bring the loading panel back with the same alpha
				// mode after the dialog closes.
				confirmDialog.Isloading = CommunicatingPanel.IsActive();
				if(confirmDialog.Isloading)
				{
					confirmDialog.LoadingAlphaMode = CommunicatingPanel.CurrentAlphaMode;
				}

				CommunicatingPanel.SetPanelActive(
					false,
					CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
				DialogOpend = true;
				return confirmDialog;
			}
		}
		return null;
	}

	public string Title { set { TitleLabel.text = value; } }
	public string Content { set { ContentLabel.text = value; } }

	public void CancelClicked()
	{
		DialogOpend = false;
		if (Cancelled != null)
		{
			Cancelled();
		}
		// One-shot handler: the object is destroyed only after the reverse tween ends; the loading
		// panel is not re-shown on this path.
		EventDelegate.Add(Tweener.onFinished, () =>
		{
			DestroyObject(gameObject);
		}, true);

		KjSoundMaster.CloseMenu();

		Tweener.PlayReverse();
	}

	public void OKClicked()
	{
		DialogOpend = false;
		if (Confirmd != null)
		{
			Confirmd();
		}
		// Restores the loading panel hidden by Show before the dialog is destroyed.
		EventDelegate.Add(Tweener.onFinished, () =>
		{
			if (Isloading)
			{
				CommunicatingPanel.SetPanelActive(true, LoadingAlphaMode);
			}
			DestroyObject(gameObject);
		}, true);

		KjSoundMaster.Decide();

		Tweener.PlayReverse();
	}
}
