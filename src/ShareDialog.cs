/*
 * Share dialog for a quest result. Setting Quest builds Content from the "Share_Format" setting
 * with the quest's title and best value. Each button formats Content into a message from its own
 * setting and hands it to Twitter, a Facebook feed post or a mail link. It then calls
 * ConfirmClicked.
 */
using Facebook;
using Prime31;

public class ShareDialog : BaseDialog
{
	BaseQuest quest;
	public BaseQuest Quest
	{
		set
		{
			quest = value;
			// A null quest leaves Content as it was.
			if ( quest != null )
			{
				Content = string.Format(KjUser.GetSettingValue("Share_Format"), quest.title, quest.Best);
			}
		}
	}

	void TwitterButtonClick()
	{
		string content = string.Format( KjUser.GetSettingValue("Share_Twitter_Post_Message"), Content);
		NxSocialNetwork.SocialConnectorShareTwitter(content);
		ConfirmClicked();
	}

	void FacebookButtonClick()
	{
		// Login is called and the post is sent right after it, with an empty result callback.
		NxFacebook.Login(null);
		string title	= KjUser.GetSettingValue("Share_Facebook_Post_Title");
		string icon		= KjUser.GetSettingValue("Share_Facebook_Post_Icon");
		string url		= KjUser.GetSettingValue("Share_Facebook_Post_URL");
		string content	= string.Format( KjUser.GetSettingValue("Share_Facebook_Post_Message"), Content );
		NxFacebook.PostFeed(	icon, url, title, string.Empty, content, delegate(FBResult res){	} );
		ConfirmClicked();
	}

	void MailButtonClick()
	{
		string title = KjUser.GetSettingValue("Share_Mail_Post_Title");

		// 文中のスペースはアンダーバーに置き換える（仕様）
		Content = Content.Replace(" ", "_");

		string message = string.Format( KjUser.GetSettingValue("Share_Mail_Post_Message"), Content);
		NxSocialNetwork.OpenUrlMail(title, message);
		ConfirmClicked();
	}
}
