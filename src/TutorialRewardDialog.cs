/*
 * Opens the reward dialog under the UIRoot and fills its slots with the given rewards in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class TutorialRewardDialog : KjConfirmDialog {
	const string		PrefabDialog = "Prefabs/TutorialRewardDialog";

	List<TutorialReward> RewardSlots = new List<TutorialReward>();

	public static TutorialRewardDialog Show(IList<BaseReward> rewards) {
		KjSoundMaster.OpenMenu ();
		
		GameObject instance = Instantiate(AssetLoader.LoadAsset(PrefabDialog, true)) as GameObject;
		if (instance == null) {
			instance = Instantiate(Resources.Load(PrefabDialog)) as GameObject;
		}
		if (instance) {
			Common.PrefabController.SetParent(instance, GameObject.FindObjectOfType<UIRoot>().gameObject);
			TutorialRewardDialog dialog = instance.GetComponent<TutorialRewardDialog>();
			if (dialog) {
				// Inactive slots are included; with 4 slots and 2 rewards, only the first two are
				// filled and activated, and the rest stay as they are.
				dialog.RewardSlots.AddRange(dialog.GetComponentsInChildren<TutorialReward>(true));
				for (int i = 0; i < System.Math.Min(dialog.RewardSlots.Count, rewards.Count); i ++) {
					dialog.RewardSlots[i].BaseReward = rewards[i];
				}
				// Remembers whether the communicating panel was showing and hides it if so.
				dialog.Isloading = CommunicatingPanel.IsActive();
				if (dialog.Isloading) CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
				KjConfirmDialog.DialogOpend = true;

				UIGrid	grid = dialog.GetComponentInChildren<UIGrid>();
				// Asks the grid to lay itself out again after slots were activated.
				grid.repositionNow = true;
				
				return dialog;
			}
		}
		// Returns null when neither load gives an instance or the instance has no dialog
		// component.
		return null;
	}
}
