/*
 * Shows the maintenance screen. Show stores localized title and text in static fields and loads
 * the Maintenance scene, whose Start copies them to the labels. The screen then runs the server
 * check every 120 seconds. When the check's callback fires, it clears the user and returns to the
 * title scene. Regaining app focus runs the same check at once.
 */
using UnityEngine;
using System.Collections;

public class Maintenance : MonoBehaviour
{
#region field and property
	public static string errorTitle;
	public static string errorText;

	public UILabel MaintenanceTitleLabel;
	public UILabel MaintenanceTextLabe;
#endregion
#region pricate

	/// <summary>
	/// Opens the maintenance screen with the reason: the server answered code 100.
	/// </summary>
	public static void Show()
	{
		errorTitle = Localization.instance.Get("Common_Dialog_Title");
		errorText = Localization.instance.Get("Error_Maintenance");
		ScreenTransition.LoadLevel("Maintenance", 0.1f);
	}

	// Use this for initialization
	void Start()
	{

		Debug.Log("title=" + errorTitle);

		MaintenanceTitleLabel.text = errorTitle;
		MaintenanceTextLabe.text = errorText;
		
		StartCoroutine(CheckMaintenanceRoutine());
	}
	
	IEnumerator CheckMaintenanceRoutine()
	{
		bool quit = false;		
		
		while(!quit)
		{		
			yield return new WaitForSeconds(120);
			// The callback sets quit, which ends the loop after this check.
			yield return StartCoroutine(KjUser.CheckMaintenanceRoutine(NorvaNoServerKJ.CheckStamina,delegate{ quit = true;}));
		}

		KjUser.User = null;
		ScreenTransition.LoadLevel("KJ_Title");
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
		if(focusStatus)
		{
			StartCoroutine(KjUser.CheckMaintenanceRoutine(NorvaNoServerKJ.CheckStamina,delegate{
				KjUser.User = null;
				ScreenTransition.LoadLevel("KJ_Title");
			}));
		}
	}
#endregion
}
