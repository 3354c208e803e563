/*
 * Polls the server for stamina and shows a countdown to the next gain. Update starts
 * CheckStaminaRoutine once NextStaUpTime, a realtimeSinceStartup deadline, has passed, and
 * checktimeonce keeps at most one request open. The routine sets the next deadline from the
 * server's time gap and reports any increase through StaUpped before storing the new stamina.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class StaminaTimer : MonoBehaviour
{
	private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

	public UILabel TimerLabel;
	private float NextStaUpTime;

	public Action<int ,int> StaUpped;
	
	private bool checktimeonce = true;
	
	private IEnumerator CheckStaminaRoutine()
	{
		yield return new WaitForSeconds(0.5f);

		WWW www = NorvaNoServerKJ.CheckStamina();
		yield return www;

		if (www.error == null)
		{
			string json = NorvaNoServer.DecryptRJ256(www.text);
			Dictionary<string, object> dict = json.dictionaryFromJson();

			int ierrcode = 0;
			int.TryParse(NorvaNoServer.GetKeyFromJson(json, "code"), out ierrcode);
			if(ierrcode == (int)ErrorCode.ERROR_CODE_MAINTENANCE)
				Maintenance.Show();

			// Re-arms the check only after a response arrives, so no more than one request is
			// in flight at a time. A false result leaves NextStaUpTime in the past, so Update
			// asks again.
			checktimeonce = true;

			if ((bool)dict["result"])
			{
				Dictionary<string, object> stadict = dict["entry"] as Dictionary<string, object>;

				int stamina = int.Parse(stadict["stamina"].ToString());
				int stamina_increase = int.Parse(stadict["stamina_increase"].ToString());

				DateTime current_time;
				DateTime.TryParse(stadict["current_time"].ToString(), out current_time);

				DateTime sta_end_time;
				DateTime.TryParse(stadict["sta_end_time"].ToString(), out sta_end_time);

				// The wait comes from the gap between the two server times, not the device clock;
				// for example, current 12:00:00 and end 12:03:30 put the deadline 210 s from now.
				NextStaUpTime = Time.realtimeSinceStartup + (float)(sta_end_time - current_time).TotalSeconds;

				// StaUpped runs before sta is overwritten, so a handler such as
				// StatusBar.ShowStaminaChange still reads the old value as its start point.
				if (KjUser.User != null && StaUpped != null && stamina_increase != 0)
				{
					StaUpped(stamina_increase, stamina);
					KjUser.User.sta = stamina;
					KjUser.RefreshStatus();
				}
			}
		}
		else
		{
			DebugHelper.Log("Error: " + www.error);
			// Re-arming on a network error lets the next Update retry at once, since the deadline
			// has not moved.
			checktimeonce = true;
		}
	}

	void Update()
	{
		if (!KjUser.OfflineMode)
		{
			if(Time.realtimeSinceStartup > NextStaUpTime)
			{
				if(checktimeonce)
				{
					checktimeonce = false;
					StartCoroutine(CheckStaminaRoutine());
				}
			}
			else
			{
				if(KjUser.User != null)
				{
					if(KjUser.User.max_sta > KjUser.User.sta)
					{
						float time = NextStaUpTime - Time.realtimeSinceStartup;
						
						// Whole seconds split into minutes and seconds; for example, 125.7 s left
						// gives 125, shown as "02:05".
						string text = string.Format("{0:D2}:{1:D2}", (int)time / 60, (int)time % 60);

						TimerLabel.text = text;
					}
					else
					{
						// At full stamina, the label shows 00:00.
						float time = 00;
						
						string text = string.Format("{0:D2}:{1:D2}", (int)time / 60, (int)time % 60);

						TimerLabel.text = text;
					}
				}
			}
		}
	}
}
