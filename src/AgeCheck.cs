/*
 * Reads a birth year and month from two labels, checks them, and saves the result in PlayerPrefs.
 * CreateAgeCheckDialog builds the dialog from a prefab under the UI camera. Confirm then raises
 * Confirmed, tweens the dialog out and destroys it, and opens a second dialog. A valid entry gets
 * an OK/Cancel dialog whose OK runs AgeCheckConfirm; any other input gets an error dialog.
 */
using System;
using UnityEngine;
using Common;

public class AgeCheck : MonoBehaviour
{
	public Action Confirmed;
	public UITweener Tweener;
	public UILabel Content;
	public UILabel SubContent;

	public UILabel BirthYearLabel;
	public UILabel BirthDayLabel;

	private const string AgeCheckPrefabPath = "Prefabs/ageConfirmDialog";

	/// <summary>
	/// Returns null when the loaded asset does not instantiate as a GameObject; the menu sound and
	/// panel hiding happen either way.
	/// </summary>
	public static AgeCheck CreateAgeCheckDialog()
	{
		KjSoundMaster.OpenMenu();
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

		GameObject obj = Instantiate(AssetLoader.LoadAsset(AgeCheckPrefabPath, true)) as GameObject;

		if (obj != null)
		{
			PrefabController.SetParent(obj, UICamera.mainCamera.gameObject);
			return obj.GetComponent<AgeCheck>();
		}
		return null;
	}

	void Confirm()
	{
		// When a label is empty, its value stays 0 and its flag stays false, which sends the input
		// to the outer error branch.
		int year = 0, month = 0;
		bool yearTryParse = false, monthTryParse = false;

		//	現在の年
		DateTime todayDate = DateTime.Today;

		if (BirthYearLabel.text != string.Empty)
		{
			yearTryParse = int.TryParse(BirthYearLabel.text, out year);
		}

		if (BirthDayLabel.text != string.Empty)
		{
			monthTryParse = int.TryParse(BirthDayLabel.text, out month);
		}

		// With current year Y, years Y-99 through Y-1 pass, while Y-100 and Y fail; a month
		// outside 1 to 12 also fails.
		if (yearTryParse && monthTryParse)
		{
			//	20000年とか入力されたらエラー
			//	現在の年ー100年以下だったらエラー
			//	1月より小さいか12月より大きかったら
			//	3文字入力だったら
			if (year.ToString().Length == 4
			    && month.ToString().Length >= 1
				&& year > todayDate.Year - 100
				&& year < todayDate.Year
				&& month > 0
				&& month <= 12)
			{
				//	確認用
				if (Confirmed != null)
					Confirmed();

				// The trailing true registers the destroy callback as one-shot, so the GameObject
				// is removed when the reverse tween ends.
				EventDelegate.Add(Tweener.onFinished, new EventDelegate.Callback(() =>
				{
					DestroyObject(gameObject);
				}), true);
				Tweener.PlayReverse();

				KjSoundMaster.Decide();

				CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

				KjConfirmDialog confirm = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
				confirm.Title = Localization.instance.Get("Common_Dialog_Title");
				confirm.Content = String.Format(Localization.instance.Get("AGE_CHECK_OK"), year, month);

				// Saving happens only through this callback, using the year and month that passed
				// validation.
				confirm.Confirmd = () =>
				{
					AgeCheckConfirm(year, month);
				};
			}
			else
			{
				//	確認用
				if (Confirmed != null)
					Confirmed();

				EventDelegate.Add(Tweener.onFinished, new EventDelegate.Callback(() =>
				{
					DestroyObject(gameObject);
				}), true);
				Tweener.PlayReverse();

				KjSoundMaster.Decide();

				CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);

				KjConfirmDialog confirm = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
				confirm.Title = Localization.instance.Get("Common_Dialog_Title");
				confirm.Content = Localization.instance.Get("AGE_CHECK_ERROR");
			}
		}
		else
		{
			//	確認用
			if (Confirmed != null)
				Confirmed();

			EventDelegate.Add(Tweener.onFinished, new EventDelegate.Callback(() =>
				{
					DestroyObject(gameObject);
				}), true);
			Tweener.PlayReverse();

			KjSoundMaster.Decide();

			KjConfirmDialog confirm = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
			confirm.Title = Localization.instance.Get("Common_Dialog_Title");
			confirm.Content = Localization.instance.Get("AGE_CHECK_ERROR");
		}
	}

	void AgeCheckConfirm(int year, int month)
	{
		//	入力した年月に変更し
		DateTime date = new DateTime(year, month, 1);
		// DateTime.ToString uses the current culture's format, so the stored text depends on the
		// device locale.
		PlayerPrefs.SetString("BirthDay", date.ToString());

		//	年齢確認成功
		PlayerPrefs.SetInt("BuyFirstTime", 1);
	}
}
