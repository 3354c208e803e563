/*
 * Runs the invitation screen. Start requests the player's own invitation code and shows it, and
 * the certification button sends the code in FriendInvitationCodeLabel to claim a reward. A
 * successful claim stores the "Invite" preference, which hides that button now and on later
 * starts. The share handlers fill a KjUser setting template with the player's code for Twitter,
 * Facebook or mail. Closing reverses the opening tween and then destroys the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Prime31;

public class InviteDialog : MonoBehaviour
{
	public UITweener Tweener;
	public UILabel PlayerInvitationCodeLabel;
	public UILabel FriendInvitationCodeLabel;
	public GameObject CertificationButton;

	private static FacebookDelegate vf;

	private void Start ()
	{
		// PlayerPrefs.GetInt returns 0 for a key that was never set, so the button stays visible
		// until a reward claim has succeeded once on this device.
		if (PlayerPrefs.GetInt ("Invite") == 1) {
			CertificationButton.SetActive (false);
		}

		StartCoroutine (GetInvitationCodeRoutine ());
	}

	private IEnumerator GetInvitationCodeRoutine ()
	{
		// The request is started on KjUser.instance, so it belongs to that object rather than this
		// dialog. The label changes only when the response's result flag is true; otherwise it
		// keeps whatever text it had.
		yield return KjUser.instance.StartCoroutine (KjUser.CallAPIRoutine (NorvaNoServerKJ.GetInvitationCode, (json) => {
			DebugHelper.Log ("GetInvitationCode : " + json);
			IDictionary<string, object> dict = json.dictionaryFromJson ();
			bool result = (bool)dict ["result"];
			if (result) {
				string invitationCode = dict ["invitation_code"] as string;
				PlayerInvitationCodeLabel.text = invitationCode;
			}
		}, true));
	}

	private void Update ()
	{
	}

	private void CopyButtonClick ()
	{
		DebugHelper.Log ("CopyButtonClick");
	}

	private void CertificationButtonClick ()
	{
		KjSoundMaster.Decide ();
		DebugHelper.Log ("CertificationButtonClick");

		StartCoroutine (GetInvitationRewardRoutine ());

	}

	private IEnumerator GetInvitationRewardRoutine ()
	{
		// The code is read once here, so later edits to the label don't affect this request. The
		// lambda passes the captured value whenever CallAPIRoutine invokes it.
		string invitationCode = FriendInvitationCodeLabel.text;
		yield return KjUser.instance.StartCoroutine (KjUser.CallAPIRoutine (() => NorvaNoServerKJ.GetInvitationReward (invitationCode), (json) => {

			DebugHelper.Log ("GetInvitationReward() :" + json);
			IDictionary<string, object> dict = json.dictionaryFromJson ();
			bool result = (bool)dict ["result"];
			// Success shows a confirmation dialog and sets the "Invite" preference that Start
			// checks, so the button stays hidden from then on.
			if (result) {
				KjConfirmDialog dialog = KjConfirmDialog.Show (KjConfirmDialog.DialogMode.OK);
				dialog.Title = Localization.instance.Get ("Common_Dialog_Title");
				dialog.Content = Localization.instance.Get ("Invitation_Reward");
				PlayerPrefs.SetInt ("Invite", 1);
				CertificationButton.SetActive (false);
			} else if(dict.ContainsKey("entry") && dict["entry"] != null){
				int entry = int.Parse((string)dict["entry"]);
				var dialogs = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
				dialogs.Title = Localization.instance.Get("Common_Dialog_Title");
				if (entry == (int)ErrorCode.ERROR_CODE_FRIEND_ALREADY_FRIEND) {
					dialogs.Content = Localization.instance.Get("INVITE_ERROR_CODE_TEXT1");
				} else if (entry == (int)ErrorCode.ERROR_CODE_FRIEND_INVITATION_CODE_ERROR) {
					dialogs.Content = Localization.instance.Get("INVITE_ERROR_CODE_TEXT2");
				} else if (entry == (int)ErrorCode.ERROR_CODE_SELF_FRIEND_INVITATION_FULL) {
					dialogs.Content = Localization.instance.Get("INVITE_ERROR_CODE_TEXT3");
				} else if (entry == (int)ErrorCode.ERROR_CODE_FRIEND_FRIEND_INVITATION_FULL) {
					dialogs.Content = Localization.instance.Get("INVITE_ERROR_CODE_TEXT4");
				} else if (entry == (int)ErrorCode.ERROR_CODE_FRIEND_INVITATION_ALREADY_SENT) {
					dialogs.Content = Localization.instance.Get("INVITE_ERROR_CODE_TEXT5");
				} else if (entry == (int)ErrorCode.ERROR_CODE_FRIEND_INVITATION_CODE_ALREADY_ENTERED) {
					dialogs.Content = Localization.instance.Get("INVITE_ERROR_CODE_TEXT6");
				} else if (entry == (int)ErrorCode.ERROR_CODE_INVITATION_MAX) {
					dialogs.Content = Localization.instance.Get("INVITE_ERROR_CODE_TEXT7");
				}
			}
		}, true));
	}

	private void TwitterIconClick ()
	{
		DebugHelper.Log ("TwitterIconClick");
		// Each share handler reads the code from the label, so before the server answer arrives it
		// sends whatever text the label started with. The setting's {0} placeholder receives the
		// code.
		string invitationCode = PlayerInvitationCodeLabel.text;
		string twitterPostMessage = KjUser.GetSettingValue ("Invitation_Twitter_Post_Message");
		string twitterCheckMessage = string.Format (twitterPostMessage, invitationCode);
		DebugHelper.Log ("Twitter: " + twitterCheckMessage);
		NxSocialNetwork.SocialConnectorShareTwitter (twitterCheckMessage);
	}

	private void facebookIconClick ()
	{
		DebugHelper.Log ("facebookIconClick");
		string invitationCode = PlayerInvitationCodeLabel.text;
		// The feed post is issued right after Login returns, and the post's result callback is
		// empty.
		NxFacebook.Login (null);
		string facebookPostTitle = KjUser.GetSettingValue ("Invitation_Facebook_Post_Title");
		string facebookPostIcon = KjUser.GetSettingValue ("Invitation_Facebook_Post_Icon");
		string facebookPostUrl = KjUser.GetSettingValue ("Invitation_Facebook_Post_URL");
		string facebookPostMessage = KjUser.GetSettingValue ("Invitation_Facebook_Post_Message");
		string facebookCheckMessage = string.Format (facebookPostMessage, invitationCode);
		DebugHelper.Log ("Facebook: " + facebookCheckMessage);

		NxFacebook.PostFeed (facebookPostIcon, facebookPostUrl, facebookPostTitle, string.Empty, facebookCheckMessage, (FBResult result) => {
		});
	}

	private void MailIconClick ()
	{
		DebugHelper.Log ("MailIconClick");
		string invitationCode = PlayerInvitationCodeLabel.text;
		string mailPostTitle = KjUser.GetSettingValue ("Invitation_Mail_Post_Title");
		string mailPostMessage = KjUser.GetSettingValue ("Invitation_Mail_Post_Message");
		string mailCheckMessage = string.Format (mailPostMessage, invitationCode);
		DebugHelper.Log ("Mail: " + mailCheckMessage);
		NxSocialNetwork.OpenUrlMail (mailPostTitle, mailCheckMessage);
	}

	private void CloseButtonClick ()
	{
		KjSoundMaster.CloseMenu ();
        // The handler is registered as one-shot before the reverse tween starts, so it runs once,
        // when the closing animation finishes.
        EventDelegate.Add(Tweener.onFinished, delegate () {
            DestroyObject(this.gameObject);
		}, true);
		Tweener.PlayReverse ();
	}
}
