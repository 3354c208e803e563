// Login against the game server stand-in: secure ticket, login, version check, player info,
// notices, errors, account transfer and the replay of unsent saves (issue: the login).
using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests
{
	/// <summary>
	/// The transfer code the server data accepts. The wrong-code test uses another code of the same
	/// length.
	/// </summary>
	private const string TransferCode = "ABCD1234EFGH5678";

	/// <summary>
	/// Waits for each notice's exact text in turn, so a missing notice or a different order times
	/// out.
	/// </summary>
	private static void ReadNotices(GameHost game)
	{
		game.Until(() => GameHost.DialogContent() == "Notice 1\n\nPlaceholder notice 1.");
		game.TapDialog("OKButton");
		game.Until(() => GameHost.DialogContent() == "Notice 2\n\nPlaceholder notice 2.");
		game.TapDialog("OKButton");
	}

	[Fact]
	public void NewPlayerLogsInReadsNoticesAndGoesOn()
	{
		using (GameHost game = new GameHost())
		{
			game.SignUp("Shinichi");
			game.Until(() => NxWWW.sessionId != null);
			game.Until(() => GameHost.Text("UserIdLabel") == "ID:1001");
			// The nickname becomes Player, not the name passed to SignUp.
			Assert.Equal("Player", NxOnlineConstants.Nickname);
			ReadNotices(game);
			game.Until(() => Application.loadedLevelName != Host.TitleSceneName, 20f);
		}
	}

	[Fact]
	public void ReturningPlayerSkipsSelectionAndNickname()
	{
		using (GameHost game = new GameHost())
		{
			game.SignUp("Shinichi");
			game.Until(() => NxWWW.sessionId != null);
			// The second launch reuses the stored account, so the selection panel and the nickname
			// dialog never appear.
			game.Launch();
			game.Tap("TapStartButton");
			game.Until(() => NxWWW.sessionId != null);
			Assert.False(GameHost.Shown("SelectPanel"));
			Assert.Null(GameHost.Find("InputDialog(Clone)"));
		}
	}

	[Fact]
	public void NewerVersionOnTheServerSendsThePlayerToTheStore()
	{
		using (GameHost game = new GameHost())
		{
			// A server version of 9.9.9 is higher than the app's, so login stops at the update
			// dialog.
			game.WriteData("api/login/getVersionInfo.php.json", "{\"result\":true,\"entry\":{\"iOS\":\"9.9.9\",\"Android\":\"9.9.9\"}}");
			game.SignUp("Shinichi");
			game.Until(() => GameHost.DialogContent() == "Error_NeedToUpdate_Google");
			game.TapDialog("OKButton");
			game.Until(() => game.Output.Contains(NxOnlineConstants.GooglePlayURL));
			// Login never goes on to fetch the player.
			Assert.Equal(0, game.Requests("getPerson.php"));
		}
	}

	[Fact]
	public void ServerErrorShowsTheDialogAndRetryGoesOn()
	{
		using (GameHost game = new GameHost())
		{
			game.Server.SetStatus("/api/login/login.php", 500);
			game.SignUp("Shinichi");
			game.Until(() => GameHost.DialogContent() == "Error_InternalServerError");
			// The error status is cleared before OK, so the retry that OK starts succeeds.
			game.Server.ClearStatus();
			game.TapDialog("OKButton");
			game.Until(() => NxWWW.sessionId != null);
		}
	}

	[Fact]
	public void VersionInfoErrorShowsTheDialogAndRetryGoesOn()
	{
		using (GameHost game = new GameHost())
		{
			game.Server.SetStatus("/api/login/getVersionInfo.php", 500);
			game.SignUp("Shinichi");
			game.Until(() => GameHost.DialogContent() == "Error_InternalServerError");
			game.Server.ClearStatus();
			game.TapDialog("OKButton");
			// One request shows that the retry went on past the version check exactly once.
			game.Until(() => game.Requests("getPerson.php") == 1);
		}
	}

	[Fact]
	public void NetworkErrorWhileTheServerIsDownIsRetried()
	{
		using (GameHost game = new GameHost())
		{
			game.Server.Stop();
			game.SignUp("Shinichi");
			game.Until(() => GameHost.DialogContent() == "Error_Network");
			// The server is back before OK, so the retried request reaches it.
			game.StartServer();
			game.TapDialog("OKButton");
			game.Until(() => NxWWW.sessionId != null);
		}
	}

	private static void OpenTransfer(GameHost game)
	{
		game.Launch();
		game.Tap("TapStartButton");
		game.Until(() => GameHost.Shown("EULADialog(Clone)/AgreeButton"));
		game.Tap("EULADialog(Clone)/AgreeButton");
		game.Until(() => GameHost.Shown("UserTranferButton"));
		game.Tap("UserTranferButton");
		game.Until(() => GameHost.Shown("InputDialog(Clone)/Input"));
		// Opening the transfer input sets IsTransferingMode to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("IsTransferingMode", 0));
	}

	[Fact]
	public void TransferWithAValidCodeRestartsTheTitle()
	{
		using (GameHost game = new GameHost())
		{
			OpenTransfer(game);
			KjOnlineInitialize first = Object.FindObjectOfType<KjOnlineInitialize>();
			game.Type("InputDialog(Clone)/Input", TransferCode);
			game.Tap("InputDialog(Clone)/OKButton");
			game.Until(() => GameHost.DialogContent() == "Msg_TransferCode\n" + TransferCode);
			game.TapDialog("OKButton");
			// OK starts a new title with a new KjOnlineInitialize instance, and the mode flag is
			// cleared.
			game.Until(() => Object.FindObjectOfType<KjOnlineInitialize>() != first && GameHost.Shown("TapStartButton"));
			Assert.Equal(0, PlayerPrefs.GetInt("IsTransferingMode", 0));

			game.Tap("TapStartButton");
			game.Until(() => game.Requests("login/login.php") == 2);
			Assert.False(GameHost.Shown("SelectPanel"));
			// The title left behind no longer answers the ticket.
			Assert.Equal(2, game.Output.Split('\n').Count(line => line.StartsWith("gotSecureTicket: ")));
		}
	}

	[Fact]
	public void TransferWithAWrongCodeAsksAgainAndCancelGoesBack()
	{
		using (GameHost game = new GameHost())
		{
			OpenTransfer(game);
			game.Type("InputDialog(Clone)/Input", "WRONGCODE0000000");
			game.Tap("InputDialog(Clone)/OKButton");
			game.Until(() => GameHost.DialogContent() != null);
			game.TapDialog("OKButton");
			// A first dialog comes before the invalid-code message. Both must be dismissed to
			// return to the input.
			game.Until(() => GameHost.DialogContent() == "Error_InvalidTransferCode");
			game.TapDialog("OKButton");
			game.Until(() => GameHost.Shown("InputDialog(Clone)/Input"));

			KjOnlineInitialize first = Object.FindObjectOfType<KjOnlineInitialize>();
			game.Tap("InputDialog(Clone)/CloseButton");
			game.Until(() => Object.FindObjectOfType<KjOnlineInitialize>() != first);
			// Cancelling leaves no stored account.
			Assert.False(new GameActivity().UserIdPassExist());
		}
	}

	[Fact]
	public void UnconfirmedSaveIsSentAgainAtTheNextLoginOnly()
	{
		using (GameHost game = new GameHost())
		{
			game.SignUp("Shinichi");
			game.Until(() => NxWWW.sessionId != null);
			// A save that went out and whose reply was never read, as when the app is closed.
			NorvaNoServer.CallGameServerAPI("game/save.php", "kills=3");
			game.Until(() => game.Requests("game/save.php") == 1);

			game.Launch();
			game.Tap("TapStartButton");
			// The second login replays the unread save, which makes 2.
			game.Until(() => game.Requests("game/save.php") == 2);

			// A save whose reply was read is not kept for replay.
			bool answered = false;
			KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServer.CallGameServerAPI("game/save.php", "kills=4"), (string json) => answered = true));
			game.Until(() => answered);

			game.Launch();
			game.Tap("TapStartButton");
			game.Until(() => NxWWW.sessionId != null);
			game.Run(2f);
			// Only the first save was replayed. The answered kills=4 save was never sent again, so
			// the total stays at 3.
			Assert.Equal(3, game.Requests("game/save.php"));
		}
	}

	[Fact]
	public void ReplayThatFailsIsKeptForTheNextLogin()
	{
		using (GameHost game = new GameHost())
		{
			game.SignUp("Shinichi");
			game.Until(() => NxWWW.sessionId != null);
			NorvaNoServer.CallGameServerAPI("game/save.php", "kills=3");
			game.Until(() => game.Requests("game/save.php") == 1);

			game.Server.SetStatus("/api/game/save.php", 500);
			game.Launch();
			game.Tap("TapStartButton");
			game.Until(() => game.Requests("game/save.php") == 2);
			// The error dialog's OK sends the replay again.
			game.Tap("KjConfirmOKDialog(Clone)[1]/OKButton");
			game.Until(() => game.Requests("game/save.php") == 3);
			game.Server.ClearStatus();

			game.Launch();
			game.Tap("TapStartButton");
			// This counts only saves carrying kills=3, so the fourth request is the kept replay.
			game.Until(() => game.Requests("game/save.php {kills=3") == 4);
			game.Run(1f);
			// Once sent successfully, the replay is not sent again.
			Assert.Equal(4, game.Requests("game/save.php"));
		}
	}

	[Fact]
	public void StoredRunResultIsKeptUntilItsSaveIsSent()
	{
		using (GameHost game = new GameHost())
		{
			game.SignUp("Shinichi");
			game.Until(() => NxWWW.sessionId != null);
			// The stored result carries kills 5, civil kills 1, combos 2 and distance 300, which
			// reappear in the saveOtpEnd request.
			NorvaNoAPIRecover.SetSaveData(5, 1, 2, 300, 40, 90, "1", true, false, 0, 0, 7);
			// No one-time code comes back.
			game.WriteData("api/game/saveOtp.php.json", "");
			game.Launch();
			game.Tap("TapStartButton");
			game.Until(() => game.Requests("game/saveOtp.php") == 1);
			game.Run(1f);
			// Without a code, the stored result is not sent and stays kept.
			Assert.Equal(0, game.Requests("game/saveOtpEnd.php"));

			// With a code in the reply, the next login sends the stored result.
			game.WriteData("api/game/saveOtp.php.json", "{\"result\":true,\"otp\":\"standin-otp-0001\"}");
			game.Launch();
			game.Tap("TapStartButton");
			game.Until(() => game.Requests("game/saveOtpEnd.php {kills=5, combos=2, distance=300, civil_kills=1") == 1);
		}
	}
}
