// Friends, the mail box, support and the options menu (issue: friends, mail, ranking, support, options).
using System.Linq;
using UnityEngine;
using Xunit;

public class MetaTests
{
	/// <summary>
	/// Stored mail list answer; tests change one mail's fields with EditData before the mail box
	/// loads it.
	/// </summary>
	private const string Mails = "api/message/getMessageList.php.json";
	/// <summary>
	/// Full path to the first support row, tapped twice after different stored answers.
	/// </summary>
	private const string FirstSupport = "UI Root/Support/Panel/Scroll/Grid/SupportMessage(Clone)";

	/// <summary>
	/// The friend menu must be open; the answer arrives after OK, so callers wait for the result or
	/// a dialog.
	/// </summary>
	private static void Search(GameHost game, string id)
	{
		game.Tap("FriendMenu(Clone)/SearchFriendButton");
		game.Type("SearchFriend(Clone)/Input", id);
		game.Tap("SearchFriend(Clone)/OKButton");
	}

	/// <summary>
	/// Waits for the first row, so the list has been loaded before any mail is tapped.
	/// </summary>
	private static void OpenMailBox(GameHost game)
	{
		game.StartToMenu();
		game.Tap("Icons/PostIcon");
		game.Until(() => GameHost.Shown("Grid/Mail_0"));
	}

	/// <summary>
	/// No wait follows the tap; the tests tap the options menu's buttons at once.
	/// </summary>
	private static void OpenOptions(GameHost game)
	{
		game.StartToMenu();
		game.Tap("Icons/OtherIcon");
	}

	/// <summary>
	/// The options' invitation dialog, once it shows the player's code.
	/// </summary>
	private static void OpenInvite(GameHost game)
	{
		OpenOptions(game);
		game.Tap("OtherMenu(Clone)/InvitationButton");
		game.Until(() => GameHost.Text("InviteDialog(Clone)/PlayerCode") == "INV1001");
	}

	/// <summary>
	/// Counts by name over every object AllObjects returns, so two copies of a dialog count as two;
	/// the dialog tests use it to catch stacking.
	/// </summary>
	private static int Count(string name)
	{
		return EngineHost.AllObjects(false).Count(go => go.name == name);
	}

	[Fact]
	public void SearchingAPlayerShowsThemAndSendsAFriendRequest()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			game.Tap("Icons/FriendIcon");
			game.Tap("FriendMenu(Clone)/SearchFriendButton");
			// The search dialog shows the player's own id.
			Assert.Equal("1001", GameHost.Text("SearchFriend(Clone)/UserID"));
			game.Type("SearchFriend(Clone)/Input", "1002");
			game.Tap("SearchFriend(Clone)/OKButton");
			game.Until(() => GameHost.Shown("SearchFriendResult(Clone)/Friend/BG/SelectButton"));
			// The search dialog closes once the result opens.
			Assert.Null(GameHost.Find("SearchFriend(Clone)"));
			Assert.Equal("Kana", GameHost.Text("SearchFriendResult(Clone)/Friend/Name"));
			Assert.Equal("12", GameHost.Text("SearchFriendResult(Clone)/Friend/Level"));
			Assert.Equal("cr_000100", GameHost.Find("Friend/LeaderCard").GetComponent<UISprite>().spriteName);

			game.Tap("SearchFriendResult(Clone)/Friend/BG/SelectButton");
			game.Until(() => GameHost.DialogContent() == "SearchFriendText5");
			// The request carries friend_id=1002, and the result closes half a second after the
			// confirmation.
			Assert.Equal(1, game.Requests("sendInvitation.php {friend_id=1002,"));
			game.Run(0.5f);
			Assert.Null(GameHost.Find("SearchFriendResult(Clone)"));
		}
	}

	[Fact]
	public void SearchesThatFindNobodyAndRefusedRequestsSayWhy()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			game.Tap("Icons/FriendIcon");
			// Three searches: an id nobody has, the player's own id and a name; the last two get
			// the same text, and only two requests reach the server, so one of them is refused on
			// the device.
			Search(game, "9999");
			game.Until(() => GameHost.DialogContent() == "SearchFriendText4");
			game.TapDialog("OKButton");
			Search(game, "1001");
			game.Until(() => GameHost.DialogContent() == "SearchFriendText3");
			game.TapDialog("OKButton");
			Search(game, "Kana");
			game.Until(() => GameHost.DialogContent() == "SearchFriendText3");
			game.TapDialog("OKButton");
			Assert.Equal(2, game.Requests("searchFriend.php"));

			// Cancel tells its own listeners, not those of a search.
			game.Tap("FriendMenu(Clone)/SearchFriendButton");
			// Listeners set on this dialog record which callback fires.
			SearchFriend dialog = GameHost.Find("SearchFriend(Clone)").GetComponent<SearchFriend>();
			string told = "";
			dialog.Confirmed = () => told += "confirmed";
			dialog.Canceled = () => told += "canceled";
			game.Tap("SearchFriend(Clone)/CancelButton");
			Assert.Equal("canceled", told);
			Assert.Null(GameHost.Find("SearchFriend(Clone)"));

			// The i-th refusal code expects BATTLE_RESULT_TEXT numbered i + 1, so 300 gives text 1
			// and 390 text 5; the result stays open under the message and closes with its OK.
			string[] codes = { "300", "330", "350", "370", "390" };
			for (int i = 0; i < codes.Length; i++)
			{
				game.WriteData("api/friend/sendInvitation.php.json", "{\"result\":false,\"code\":" + codes[i] + "}");
				Search(game, "1002");
				game.Until(() => GameHost.Shown("SearchFriendResult(Clone)/Friend/BG/SelectButton"));
				game.Tap("SearchFriendResult(Clone)/Friend/BG/SelectButton");
				game.Until(() => GameHost.DialogContent() == "BATTLE_RESULT_TEXT" + (i + 1));
				Assert.True(GameHost.Shown("SearchFriendResult(Clone)"));
				game.TapDialog("OKButton");
				Assert.Null(GameHost.Find("SearchFriendResult(Clone)"));
			}
		}
	}

	[Fact]
	public void InviteShowsThePlayersCodeAndRedeemsAFriendsCodeOnce()
	{
		using (GameHost game = new GameHost())
		{
			OpenInvite(game);

			// A code the server refuses gets INVITE_ERROR_CODE_TEXT2 and leaves the dialog open
			// for another try.
			game.Type("InviteDialog(Clone)/FriendCode", "WRONG");
			game.Tap("InviteDialog(Clone)/CertificationButton");
			game.Until(() => GameHost.DialogContent() == "INVITE_ERROR_CODE_TEXT2");
			game.TapDialog("OKButton");
			game.Type("InviteDialog(Clone)/FriendCode", "INV1002");
			game.Tap("InviteDialog(Clone)/CertificationButton");
			game.Until(() => GameHost.DialogContent() == "Invitation_Reward");
			game.TapDialog("OKButton");
			// One reward request for the accepted code; the certification button then goes away.
			Assert.Equal(1, game.Requests("getInvitationReward.php {inv_code=INV1002,"));
			Assert.False(GameHost.Shown("InviteDialog(Clone)/CertificationButton"));

			// Reopened, the dialog still has the code field but no certification button, so a code
			// is redeemed only once.
			game.Tap("InviteDialog(Clone)/CloseButton");
			Assert.Null(GameHost.Find("InviteDialog(Clone)"));
			game.Tap("OtherMenu(Clone)/InvitationButton");
			Assert.True(GameHost.Shown("InviteDialog(Clone)/FriendCode"));
			Assert.False(GameHost.Shown("InviteDialog(Clone)/CertificationButton"));
		}
	}

	[Fact]
	public void TheInvitesTwitterFacebookAndMailButtonsShareThePlayersCode()
	{
		using (GameHost game = new GameHost())
		{
			OpenInvite(game);
			game.Tap("InviteDialog(Clone)/TwitterButton");
			game.Tap("InviteDialog(Clone)/FacebookButton");
			game.Tap("InviteDialog(Clone)/MailButton");
			// The share buttons are checked through the log Output holds; the mail body is
			// URL-encoded, so "Code: INV1001" becomes "Code%3A%20INV1001", the colon as %3A and
			// the space as %20.
			string log = game.Output;
			Assert.Contains("[SocialConnector] PostMessage Twitter message=Code: INV1001\n", log);
			Assert.Contains("linkName=Invitation linkCaption= linkDescription=Code: INV1001 picture=", log);
			Assert.Contains("[Application] OpenURL mailto:?subject=Invitation&body=Code%3A%20INV1001\n", log);
		}
	}

	[Fact]
	public void MailBoxListsReadsReceivesAndDeletesMails()
	{
		using (GameHost game = new GameHost())
		{
			OpenMailBox(game);
			// Four mails, each with its own GetButton.
			Assert.Equal(4, Count("GetButton"));
			Assert.True(GameHost.Shown("Mail_0/New"));
			Assert.False(GameHost.Shown("Mail_3/New"));
			Assert.Equal("Item 1 × 100", GameHost.Text("Mail_1/Attach"));

			// A gift: received, and its mail goes.
			game.Tap("Mail_1/GetButton");
			Assert.Equal("Mail_Receive", GameHost.Text("MailConfirm(Clone)/Title"));
			Assert.Equal("Coins for you.", GameHost.Text("MailConfirm(Clone)/Content"));
			game.Tap("MailConfirm(Clone)/GetButton");
			game.Until(() => GameHost.Find("Mail_1") == null);
			Assert.Equal(1, game.Requests("readMessage.php {id00=12,"));
			Assert.Equal(1, game.Requests("deleteGiftMessages.php {id00=12,"));

			// A card: the cards are loaded first, then again after.
			game.Tap("Mail_2/GetButton");
			game.Tap("MailConfirm(Clone)/GetButton");
			game.Until(() => GameHost.Find("Mail_2") == null);
			Assert.Equal(2, game.Requests("getUserCardList.php"));
			Assert.Equal(6, KjUser.OwnCards.Count);

			// A notice stays, read; reading it again says so.
			game.Tap("Mail_0/GetButton");
			Assert.False(GameHost.Shown("MailConfirm(Clone)/Items"));
			game.Tap("MailConfirm(Clone)/GetButton");
			game.Until(() => !GameHost.Shown("Mail_0/New"));
			// Still two gift deletes, for the coins and the card; the notice adds none.
			Assert.Equal(2, game.Requests("deleteGiftMessages.php"));
			game.Tap("Mail_0/GetButton");
			game.Tap("MailConfirm(Clone)/GetButton");
			// A second read of the notice ends at the already-read message.
			Assert.Equal("Mail_AlreadyReadMessage", GameHost.DialogContent());
			game.TapDialog("OKButton");

			// Deleting goes through a confirmation; message 14 is removed, leaving only Mail_0's
			// GetButton of the four.
			game.Tap("Mail_3/GetButton");
			game.Tap("MailConfirm(Clone)/DeleteButton");
			Assert.Equal("Mail_Delete", GameHost.DialogContent());
			game.TapDialog("OKButton");
			game.Until(() => GameHost.Find("Mail_3") == null);
			Assert.Equal(1, game.Requests("deleteMessage.php {message_id=14,"));
			Assert.Null(GameHost.Find("MailConfirm(Clone)"));
			Assert.Equal(1, Count("GetButton"));
		}
	}

	[Fact]
	public void ReceiveAllAndReadAllAskOnceForAllTheirMails()
	{
		using (GameHost game = new GameHost())
		{
			// Message 14 is given message_type 1 so receive-all takes it along with message 12,
			// and a read mail is marked unread.
			game.EditData(Mails, "\"message_id\":\"14\",\"message_type\":\"0\"", "\"message_id\":\"14\",\"message_type\":\"1\"");
			game.EditData(Mails, "\"read_flg\":\"1\"", "\"read_flg\":\"0\"");
			OpenMailBox(game);

			// Without cards: the two item gifts, deleted in one request.
			game.Tap("MailBox/CardCheckButton");
			Assert.False(GameHost.Shown("CardCheckButton/Check"));
			game.Tap("MailBox/GiftGetButton");
			Assert.Equal("Mail_AllGetButton_Text3", GameHost.DialogContent());
			game.TapDialog("OKButton");
			game.Until(() => GameHost.Find("Mail_3") == null);
			// Both ids go in one read and one delete request, as id00 and id01.
			Assert.Equal(1, game.Requests("readMessage.php {id00=12, id01=14,"));
			Assert.Equal(1, game.Requests("deleteGiftMessages.php {id00=12, id01=14,"));
			Assert.True(GameHost.Shown("Mail_2"));
			// A second try without cards finds nothing left to receive.
			game.Tap("MailBox/GiftGetButton");
			game.TapDialog("OKButton");
			game.Until(() => GameHost.DialogContent() == "Mail_NoReadMessage");
			game.TapDialog("OKButton");

			// With cards: the card gift too, its mail deleted once.
			game.Tap("MailBox/CardCheckButton");
			game.Tap("MailBox/GiftGetButton");
			Assert.Equal("Mail_AllGetButton_Text1", GameHost.DialogContent());
			game.TapDialog("OKButton");
			game.Until(() => GameHost.Find("Mail_2") == null);
			Assert.Equal(1, game.Requests("readMessage.php {id00=13,"));
			// Two gift deletes in all: the batch and the card's.
			Assert.Equal(2, game.Requests("deleteGiftMessages.php"));

			// The notices: read, kept, and nothing deleted.
			game.Tap("MailBox/ManagementGetButton");
			Assert.Equal("Mail_AllGetButton_Text2", GameHost.DialogContent());
			game.TapDialog("OKButton");
			game.Until(() => !GameHost.Shown("Mail_0/New"));
			Assert.Equal(1, game.Requests("readMessage.php {id00=11,"));
			Assert.Equal(2, game.Requests("deleteGiftMessages.php"));
		}
	}

	[Fact]
	public void AFullCardBoxKeepsTheCardInTheMailAndOffersTheExtension()
	{
		using (GameHost game = new GameHost())
		{
			// A card box limit of 3 makes the card gift not fit.
			game.EditData("api/game/load.php.json", "\"max_cards\":50", "\"max_cards\":3");
			OpenMailBox(game);
			game.Tap("Mail_2/GetButton");
			game.Tap("MailConfirm(Clone)/GetButton");
			game.Until(() => GameHost.DialogContent() != null);
			// DialogContent joins the dialog's texts; the extension offer is the last part and
			// brings a cancel button.
			Assert.Equal("Mail_Text11Mail_Text2Common_CardBoxExtension", GameHost.DialogContent());
			Assert.True(GameHost.Shown("KjConfirmDialog(Clone)/CancelButton"));
			game.TapDialog("CancelButton");

			// Extended as often as it can be: only told.
			PlayerPrefs.SetInt("ExtensionCount", 10);
			game.Tap("MailBox/GiftGetButton");
			game.TapDialog("OKButton");
			// With this count in PlayerPrefs the message comes without the extension part, and the
			// mail is neither read nor taken.
			game.Until(() => GameHost.DialogContent() == "Mail_Text11Mail_Text2");
			Assert.Null(GameHost.Find("KjConfirmDialog(Clone)"));
			Assert.Equal(0, game.Requests("readMessage.php"));
			Assert.True(GameHost.Shown("Mail_2/New"));
		}
	}

	[Fact]
	public void SupportListsMessagesShowsOneWithItsReplyAndSendsANewOne()
	{
		using (GameHost game = new GameHost())
		{
			OpenOptions(game);
			game.Tap("OtherMenu(Clone)/ContactButton");
			// Waits for the level and for both rows, as the list is filled after the level loads.
			game.Until(() => Application.loadedLevelName == "Support" && Count("SupportMessage(Clone)") == 2);
			Transform grid = GameHost.Find("Support/Panel/Scroll/Grid").transform;
			GameObject first = grid.GetChild(0).gameObject;
			GameObject second = grid.GetChild(1).gameObject;
			// The first title is cut after 20 characters with "..." added; "Extend the card box?"
			// is exactly 20 and stays whole.
			Assert.Equal("My stamina did not c...", first.transform.Find("Title").GetComponent<UILabel>().text);
			Assert.True(first.transform.Find("New").gameObject.activeSelf);
			Assert.Equal("Extend the card box?", second.transform.Find("Title").GetComponent<UILabel>().text);
			Assert.False(second.transform.Find("New").gameObject.activeSelf);
			Assert.False(GameHost.Shown("Support/Panel/NoSupportHint"));
			Assert.False(GameHost.Shown("Support/DetailDialog"));

			// No answer from the server: the row's own text.
			game.WriteData("api/contact/getSupport.php@id=1.json", "{\"result\":false}");
			game.Tap(FirstSupport);
			game.Until(() => GameHost.Shown("Support/DetailDialog"));
			Assert.Equal("My stamina did not come back after the update last night.\n\n", GameHost.Text("DetailDialog/Word"));
			game.Tap("DetailDialog/CloseButton");
			Assert.False(GameHost.Shown("Support/DetailDialog"));
			// With a true answer the detail takes the word and reply from the server, and the
			// row's New mark clears.
			game.WriteData("api/contact/getSupport.php@id=1.json", "{\"result\":true,\"entry\":{\"entry\":[{\"id\":\"1\",\"read_flg\":\"1\",\"word\":\"Stamina\",\"replyan\":\"Restored.\"}]}}");
			game.Tap(FirstSupport);
			game.Until(() => GameHost.Text("DetailDialog/Reply") == "Restored.\n\n");
			Assert.Equal("Stamina\n\n", GameHost.Text("DetailDialog/Word"));
			Assert.False(first.transform.Find("New").gameObject.activeSelf);
			game.Tap("DetailDialog/CloseButton");

			// Send refuses a tap while the input is empty.
			Assert.False(TouchScreen.Tap("Support/Panel/SendButton"));
			game.Type("Support/Panel/Input", "Thanks");
			game.Tap("Support/Panel/SendButton");
			game.Until(() => GameHost.DialogContent() == "SUPPORT_SENDOK_CONTENT");
			Assert.Equal("SUPPORT_SENDOK_BUTTON", GameHost.Text("KjConfirmOKDialog(Clone)/OKButton/Label"));
			// The request carries the word and a ver field; the input is emptied, so Send refuses
			// again.
			Assert.Equal(1, game.Requests("addSupport.php {word=Thanks, ver="));
			Assert.Equal("", GameHost.Find("Support/Panel/Input").GetComponent<UIInput>().value);
			Assert.False(TouchScreen.Tap("Support/Panel/SendButton"));
			game.TapDialog("OKButton");
			// The text reaches the server whole.
			game.Type("Support/Panel/Input", "Tea & cake = 1");
			game.Tap("Support/Panel/SendButton");
			game.Until(() => GameHost.DialogContent() == "SUPPORT_SENDOK_CONTENT");
			Assert.Equal(1, game.Requests("addSupport.php {word=Tea & cake = 1, ver="));
			game.TapDialog("OKButton");

			// An empty list shows the NoSupportHint after the level reloads.
			game.WriteData("api/contact/getSupportList.php.json", "{\"result\":true,\"entry\":{\"entry\":[]}}");
			ScreenTransition.LoadLevel("Support");
			game.Until(() => GameHost.Shown("Support/Panel/NoSupportHint"));
		}
	}

	[Fact]
	public void OptionsChangeTheNicknameAndRedeemASerialCode()
	{
		using (GameHost game = new GameHost())
		{
			OpenOptions(game);
			game.Tap("OtherMenu(Clone)/ChangeUserNameButton");
			game.Type("NameChangeDialog(Clone)/Input", "Migi");
			game.Tap("NameChangeDialog(Clone)/yesButton");
			// The new name reaches the status bar after setNickname answers, and the dialog
			// closes.
			game.Until(() => GameHost.Text("StatusBar/Nickname") == "Migi");
			Assert.Equal(1, game.Requests("setNickname.php {nickname=Migi,"));
			Assert.Null(GameHost.Find("NameChangeDialog(Clone)"));
			// A name the server refuses is not shown.
			game.WriteData("api/game/setNickname.php.json", "{\"result\":false}");
			game.Tap("OtherMenu(Clone)/ChangeUserNameButton");
			game.Type("NameChangeDialog(Clone)/Input", "Gotou");
			game.Tap("NameChangeDialog(Clone)/yesButton");
			game.Until(() => game.Requests("setNickname.php {nickname=Gotou,") == 1);
			// One second lets any update land before the old name is checked.
			game.Run(1f);
			Assert.Equal("Migi", GameHost.Text("StatusBar/Nickname"));

			game.Tap("OtherMenu(Clone)/SerialCodeButton");
			game.Type("SerialCodeDialog(Clone)/Input", "SERIAL2015");
			// The load count is taken before redeeming, so the check below counts only the reload
			// the redeem brings.
			int loads = game.Requests("game/load.php");
			game.Tap("SerialCodeDialog(Clone)/yesButton");
			// The server's message is shown as given, under the "Serial code" title.
			game.Until(() => GameHost.DialogContent() == "100 coins were sent to your mail box.");
			Assert.Equal("Serial code", GameHost.Text("KjConfirmOKDialog(Clone)/Title"));
			game.Until(() => game.Requests("getUserCardList.php") == 1 && game.Requests("game/load.php") == loads + 1);
		}
	}

	[Fact]
	public void SerialCodeRefusalsShowTheirMessageAndLeaveTheMenuUsable()
	{
		using (GameHost game = new GameHost())
		{
			OpenOptions(game);
			// Each refusal code is paired with the text of the same index; 9999 has null, for
			// which no dialog opens at all.
			string[] codes = { "1001", "1004", "1005", "1006", "1002", "1003", "1007", "9999" };
			string[] texts = { "ErrorCode_Dialog1", "ErrorCode_Dialog1", "ErrorCode_Dialog1", "ErrorCode_Dialog1", "ErrorCode_Dialog2", "ErrorCode_Dialog2", "ErrorCode_Dialog2", null };
			for (int i = 0; i < codes.Length; i++)
			{
				game.WriteData("api/reward/getReward.php.json", "{\"result\":false,\"code\":" + codes[i] + "}");
				game.Tap("OtherMenu(Clone)/SerialCodeButton");
				game.Type("SerialCodeDialog(Clone)/Input", "BAD" + i);
				game.Tap("SerialCodeDialog(Clone)/yesButton");
				// Each pass types a new BAD value, so the wait matches only this pass's request.
				game.Until(() => game.Requests("reward_id=BAD" + i + ",") == 1);
				game.Run(1f);
				if (texts[i] == null)
				{
					Assert.Null(GameHost.Find("ConfirmDialog(Clone)"));
					continue;
				}
				// A single-button dialog: the text, no noButton, and yesButton closes it.
				Assert.Equal(texts[i], GameHost.Text("ConfirmDialog(Clone)/Text"));
				Assert.False(GameHost.Shown("ConfirmDialog(Clone)/noButton"));
				game.Tap("ConfirmDialog(Clone)/yesButton");
				Assert.Null(GameHost.Find("ConfirmDialog(Clone)"));
			}
		}
	}

	[Fact]
	public void OptionsShowTheTransferCodeKeepTheVolumesAndGoBackToTheTitle()
	{
		using (GameHost game = new GameHost())
		{
			OpenOptions(game);
			game.Tap("OtherMenu(Clone)/GetUserTransferCodeButton");
			// The input stays hidden until yes is tapped and the code arrives.
			Assert.False(GameHost.Shown("GetTransferCodeDialog(Clone)/Input"));
			game.Tap("GetTransferCodeDialog(Clone)/yesButton");
			game.Until(() => GameHost.Shown("GetTransferCodeDialog(Clone)/Input"));
			Assert.Equal("ABCD1234EFGH5678", GameHost.Find("GetTransferCodeDialog(Clone)/Input").GetComponent<UIInput>().value);
			game.Tap("GetTransferCodeDialog(Clone)/noButton");
			// A false answer puts OTHER_MENU_ERROR into the same field instead of a code.
			game.WriteData("api/account/getTransferCode.php.json", "{\"result\":false}");
			game.Tap("OtherMenu(Clone)/GetUserTransferCodeButton");
			game.Tap("GetTransferCodeDialog(Clone)/yesButton");
			game.Until(() => GameHost.Shown("GetTransferCodeDialog(Clone)/Input"));
			Assert.Equal("OTHER_MENU_ERROR", GameHost.Find("GetTransferCodeDialog(Clone)/Input").GetComponent<UIInput>().value);
			game.Tap("GetTransferCodeDialog(Clone)/noButton");

			game.Tap("OtherMenu(Clone)/BGMSEButton");
			// BGM starts at 0.5 and two plus taps bring it to 0.7, so a step is 0.1; one minus
			// leaves SE at 0.4.
			Assert.Equal(0.5f, GameHost.Find("SoundDialog(Clone)/BGMSlider").GetComponent<UISlider>().value, 3);
			game.Tap("SoundDialog(Clone)/BGMPlusButton");
			game.Tap("SoundDialog(Clone)/BGMPlusButton");
			game.Tap("SoundDialog(Clone)/SEMinusButton");
			game.Tap("SoundDialog(Clone)/CloseButton");
			Assert.Null(GameHost.Find("SoundDialog(Clone)"));
			// Reopening the dialog shows the values kept from before.
			game.Tap("OtherMenu(Clone)/BGMSEButton");
			Assert.Equal(0.7f, GameHost.Find("SoundDialog(Clone)/BGMSlider").GetComponent<UISlider>().value, 3);
			Assert.Equal(0.4f, GameHost.Find("SoundDialog(Clone)/SESlider").GetComponent<UISlider>().value, 3);
			game.Tap("SoundDialog(Clone)/CloseButton");

			// Back to title asks first, and yes returns to the title's TapStartButton.
			game.Tap("OtherMenu(Clone)/BackTitleButton");
			Assert.Equal("OTHER_MENU_BACK_TITLE", GameHost.Text("ConfirmDialog(Clone)/Text"));
			game.Tap("ConfirmDialog(Clone)/yesButton");
			game.Until(() => GameHost.Shown("TapStartButton"));

			// The volumes are the device's.
			game.Launch();
			Assert.Equal(0.7f, Common.SoundMaster.BGMVolume, 3);
			Assert.Equal(0.4f, Common.SoundMaster.SEVolume, 3);
		}
	}

	[Fact]
	public void OptionsOpenTheTermsAndTheLinksAndTheHelp()
	{
		using (GameHost game = new GameHost())
		{
			OpenOptions(game);
			// The terms open in a dialog; the next three buttons open pages outside the game, seen
			// in the log.
			game.Tap("OtherMenu(Clone)/RiyoukiyakuButton");
			Assert.True(GameHost.Shown("TermsDialog(Clone)/Title"));
			game.Tap("TermsDialog(Clone)/CloseButton");
			Assert.Null(GameHost.Find("TermsDialog(Clone)"));
			game.Tap("OtherMenu(Clone)/PrivacyPolicyButton");
			game.Tap("OtherMenu(Clone)/TokuteiButton");
			game.Tap("OtherMenu(Clone)/SikinkessaiButton");
			Assert.Contains("OpenURL http://www.game.example/privacy/", game.Output);
			Assert.Contains("OpenURL http://www.game.example/specifictrade/", game.Output);
			Assert.Contains("OpenURL http://www.game.example/kessai/", game.Output);
			// The help button loads the HelpScreen1 level.
			game.Tap("OtherMenu(Clone)/HelpScreenButton");
			game.Until(() => Application.loadedLevelName == "HelpScreen1");
		}
	}

	[Fact]
	public void AnOpenDialogDoesNotLockTheOptionsNorStackCopies()
	{
		using (GameHost game = new GameHost())
		{
			OpenOptions(game);
			// The sound dialog open, no name change opens; once it is closed, one does.
			game.Tap("OtherMenu(Clone)/BGMSEButton");
			game.Tap("OtherMenu(Clone)/ChangeUserNameButton");
			Assert.Null(GameHost.Find("NameChangeDialog(Clone)"));
			game.Tap("SoundDialog(Clone)/CloseButton");
			game.Tap("OtherMenu(Clone)/ChangeUserNameButton");
			Assert.True(GameHost.Shown("NameChangeDialog(Clone)"));
			// With the name dialog open the serial dialog does not open, yet the transfer code
			// dialog does.
			game.Tap("OtherMenu(Clone)/SerialCodeButton");
			Assert.Null(GameHost.Find("SerialCodeDialog(Clone)"));
			game.Tap("OtherMenu(Clone)/GetUserTransferCodeButton");
			Assert.True(GameHost.Shown("GetTransferCodeDialog(Clone)"));
			// A second tap on an open dialog's button adds no copy.
			game.Tap("OtherMenu(Clone)/GetUserTransferCodeButton");
			Assert.Equal(1, Count("GetTransferCodeDialog(Clone)"));
			game.Tap("OtherMenu(Clone)/BackTitleButton");
			game.Tap("OtherMenu(Clone)/BackTitleButton");
			Assert.Equal(1, Count("ConfirmDialog(Clone)"));
			// Closing the confirmation with no lets the next tap open a fresh one.
			game.Tap("ConfirmDialog(Clone)/noButton");
			game.Tap("OtherMenu(Clone)/BackTitleButton");
			Assert.Equal(1, Count("ConfirmDialog(Clone)"));
		}
	}
}
