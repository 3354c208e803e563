// The title scene: title screen, agreement, first-start selection and nickname (issue: the start).
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void TitleScreenPlaysMusicShowsVersionAndGoesOnAfterTap()
	{
		using (GameHost game = new GameHost())
		{
			game.Launch();
			// The first AudioSource on SoundMaster plays the title music.
			AudioSource music = GameObject.Find("SoundMaster").GetComponents<AudioSource>()[0];
			Assert.True(music.isPlaying);
			Assert.Equal(KjSoundMaster.STAGE_BGM_001, music.clip.name);
			Assert.Equal("Version:1.0.2", GameHost.Text("VersionLabel"));
			Assert.True(GameHost.Shown("TapStartButton"));

			game.Tap("TapStartButton");

			// The tap hides the start button, and the agreement dialog follows.
			Assert.False(GameHost.Shown("TapStartButton"));
			game.Until(() => GameHost.Shown("EULADialog(Clone)/AgreeButton"));
		}
	}

	[Fact]
	public void EulaDisagreeStaysOnTitleAndAgreeIsRemembered()
	{
		using (GameHost game = new GameHost())
		{
			game.Launch();
			game.Tap("TapStartButton");
			game.Until(() => GameHost.Shown("EULADialog(Clone)/DisagreeButton"));
			game.Tap("EULADialog(Clone)/DisagreeButton");
			// Disagreeing returns to the start button without the select panel.
			game.Run(1f);
			Assert.False(GameHost.Shown("SelectPanel"));
			Assert.True(GameHost.Shown("TapStartButton"));

			game.Tap("TapStartButton");
			game.Until(() => GameHost.Shown("EULADialog(Clone)/AgreeButton"));
			game.Tap("EULADialog(Clone)/AgreeButton");
			game.Until(() => GameHost.Shown("SelectPanel"));

			// The agreement is kept across Launch, so a new start goes straight to the select
			// panel.
			game.Launch();
			game.Tap("TapStartButton");
			game.Until(() => GameHost.Shown("SelectPanel"));
			Assert.Null(GameHost.Find("EULADialog(Clone)"));
		}
	}

	[Fact]
	public void EmptyNicknameAsksAgainAndValidOneGoesOnToTheTicket()
	{
		using (GameHost game = new GameHost())
		{
			game.SignUpUntilNickname();

			// A nickname of spaces only is rejected, and the input dialog returns after the error.
			game.Type("InputDialog(Clone)/Input", "   ");
			game.Tap("InputDialog(Clone)/OKButton");
			game.Until(() => GameHost.DialogContent() == "Error_InputNickname");
			game.TapDialog("OKButton");
			game.Until(() => GameHost.Shown("InputDialog(Clone)/Input"));

			game.Type("InputDialog(Clone)/Input", "Shinichi");
			game.Tap("InputDialog(Clone)/OKButton");
			// The confirmation shows the nickname after a newline; confirming leads to a secure
			// ticket.
			game.Until(() => GameHost.DialogContent() == "Msg_ConfirmNickname\nShinichi");
			game.TapDialog("OKButton");
			game.Until(() => NxWWW.secureTicket != null);
		}
	}

	[Fact]
	public void NicknameDropsEmojiAndKeycaps()
	{
		using (GameHost game = new GameHost())
		{
			game.SignUpUntilNickname();
			// A symbol character, a digit with the combining keycap mark, and a surrogate pair are
			// all dropped as typed, so only "Migi" is left.
			game.Type("InputDialog(Clone)/Input", "Mi\u2600gi1\u20E3\uD83D\uDE00");
			Assert.Equal("Migi", TouchScreen.Find("InputDialog(Clone)/Input").GetComponent<UIInput>().value);
			// A high surrogate left alone at the end goes too.
			game.Type("InputDialog(Clone)/Input", "Migi\uD83D");
			Assert.Equal("Migi", TouchScreen.Find("InputDialog(Clone)/Input").GetComponent<UIInput>().value);
		}
	}
}
