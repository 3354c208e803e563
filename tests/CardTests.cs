// The card screens: the inventory, fuse, educating Migi and its result, the card tile and the card
// detail (issue: cards).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test makes its own GameHost in a using block, so it is disposed when the test ends, even
/// after a failed assert; any data edit is made before the screen is opened.
/// </summary>
public class CardTests
{
	/// <summary>
	/// Data files given to EditData and WriteData: the edits below raise a card's level and append
	/// a card in OwnCards, and change a card's rare value in MasterCards.
	/// </summary>
	private const string OwnCards = "api/card/getUserCardList.php.json";
	private const string MasterCards = "api/card/getCardList.php@min_val=1.json";

	/// <summary>
	/// From the main menu's power-up menu into the fuse screen, past its two help pages.
	/// </summary>
	private static void OpenFuse(GameHost game)
	{
		game.StartToMenu();
		game.Tap("Icons/PowerUpIcon");
		game.Tap("PowerUpMenu(Clone)/Grid/fuse");
		// The help-panel taps come only after this wait for the scene and for its first base-card
		// tile.
		game.Until(() => Application.loadedLevelName == "InventoryFuse" && GameHost.Shown("BasePanel/Grid/Card00"));
		game.Tap("RookieHelpPanel/NextButton");
		game.Tap("RookieHelpPanel/CloseButton");
	}

	/// <summary>
	/// Into the educate screen from the main menu, past its help page.
	/// </summary>
	private static void OpenEducate(GameHost game)
	{
		game.StartToMenu();
		game.Tap("Icons/TrainingIcon");
		game.Until(() => Application.loadedLevelName == "Educate" && GameHost.Shown("RookieHelpPanel/CloseButton"));
		game.Tap("RookieHelpPanel/CloseButton");
	}

	[Fact]
	public void InventoryShowsTheCardsATapSelectsALongPressOpensTheDetailAndTheViewChanges()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			game.Tap("Icons/PowerUpIcon");
			game.Tap("PowerUpMenu(Clone)/Grid/inventory");
			game.Until(() => Application.loadedLevelName == "Inventory" && GameHost.Shown("InventoryPanel/Grid/Card05"));
			game.Run(0.5f);
			// Six tiles, Card00 to Card05, so the count reads 6 of 50; tile Card03 holds the card
			// named Card 3.
			Assert.Equal("6/50", GameHost.Text("InventoryPanel/Count"));
			Assert.Equal("Card 3", GameHost.Text("Card03/Name"));

			// Selected cards are numbered in order; unselecting one moves the later ones up.
			game.Tap("Card02");
			game.Tap("Card04");
			Assert.Equal("2", GameHost.Text("Card04/Selected/Tag"));
			game.Tap("Card02");
			Assert.False(GameHost.Shown("Card02/Selected"));
			Assert.Equal("1", GameHost.Text("Card04/Selected/Tag"));

			// A long press opens the detail for Card03 without selecting it, and the detail's
			// close button removes it again.
			game.Hold("Card03");
			Assert.Equal("Placeholder card 3.", GameHost.Text("CardDetail(Clone)/Card/Desc"));
			Assert.False(GameHost.Shown("Card03/Selected"));
			game.Tap("CardDetail(Clone)/CloseButton");
			Assert.False(GameHost.Shown("CardDetail(Clone)"));

			// The Desc line is hidden in the default view; choosing the detail view closes the
			// dialog and fills that line with the card name.
			Assert.False(GameHost.Shown("Card03/Desc"));
			game.Tap("InventoryPanel/ViewButton");
			game.Tap("ViewDialog/DetailButton");
			Assert.False(GameHost.Shown("ViewDialog"));
			Assert.Equal("Card 3", GameHost.Text("Card03/Desc"));
		}
	}

	[Fact]
	public void FuseTakesABaseCardAndMaterialsAsksAgainForARareOneAndOpensTheResult()
	{
		using (GameHost game = new GameHost())
		{
			// Card 3 (the fourth tile) is rarer than SR.
			game.EditData(MasterCards, "\"rare\":\"3\"", "\"rare\":\"7\"");
			OpenFuse(game);

			// Card 2 cannot evolve: it is no base card.
			game.Tap("BasePanel/Grid/Card02");
			Assert.Null(GameHost.Find("FusePanel").GetComponent<FusePanel>().Origin);
			game.Tap("BasePanel/Grid/Card00");
			Assert.Equal("Card 1", GameHost.Text("FusePanel/Origin/Name"));
			game.Tap("FusePanel/Slots/Slot1");
			// The base card is listed first among the materials, marked with the base-card text.
			Assert.Equal("INVENTORY_BASE_CARD", GameHost.Text("FuseInventoryPanel/Grid/Card00/Text"));
			game.Tap("FuseInventoryPanel/Grid/Card01");
			game.Tap("FuseInventoryPanel/Grid/Card03");
			// 100 coins a material at the base card's level 1.
			Assert.Equal("200", GameHost.Text("FuseInventoryPanel/Money"));
			game.Tap("FuseInventoryPanel/ConfirmButton");
			Assert.Equal("Card 3", GameHost.Text("FusePanel/Slots/Slot2/Name"));
			Assert.Equal("200", GameHost.Text("FusePanel/Cost"));
			Assert.Equal("+2", GameHost.Text("FusePanel/ExpBar/Gained"));

			// Cancelling the rare-card question cancels the fuse.
			game.Tap("FusePanel/FuseButton");
			// 1,000 coins owned; after the fuse the 200-coin cost leaves 800, as asserted below.
			Assert.Equal("1,000", GameHost.Text("ConfirmDialog/OwnCoin"));
			game.Tap("ConfirmDialog/ConfirmButton");
			// The question comes because the edit above gave Card 3 rare 7, and cancelling it
			// sends no fuse request.
			Assert.Equal("FUSE_RARE_SELL_CONFIRM", GameHost.DialogContent());
			game.TapDialog("CancelButton");
			Assert.False(GameHost.Shown("ConfirmDialog"));
			Assert.Equal(0, game.Requests("fuseUserCard.php"));

			// The own-card list is replaced before the second try, so after the fuse the player
			// holds cards 3 and 7, the latter marked new.
			game.WriteData(OwnCards, "{\"result\":true,\"entry\":[{\"card_uniq_id\":\"3\",\"card_id\":\"cr_000100\"},{\"card_uniq_id\":\"7\",\"card_id\":\"cr_000100\",\"new\":\"1\"}]}");
			game.Tap("FusePanel/FuseButton");
			game.Tap("ConfirmDialog/ConfirmButton");
			game.TapDialog("OKButton");
			game.Until(() => Application.loadedLevelName == "CardFuseMovie");
			// One request carries base=1 for the base tile and id00=2, id01=4 for the material
			// tiles Card01 and Card03.
			Assert.Equal(1, game.Requests("fuseUserCard.php {base=1, id00=2, id01=4, session"));
			Assert.Equal(800, KjUser.User.submoney);
			Assert.Equal(new[] { 3, 7 }, KjUser.OwnCards.Select(card => card.card_uniq_id));
			// The base card was the leader: the fused card takes its place.
			Assert.Equal(7, KjUser.User.LeaderCard.card_uniq_id);
			// cr_000000 is the card_id that the OwnCards data gives card 1, the base card.
			Assert.Equal("cr_000000", InventoryFuseInitializer.OriginCard.card_id);
		}
	}

	[Fact]
	public void FuseMaterialsStopAtTheSlotsAndTooFewCoinsSaySoAndLeaveTheScreenUsable()
	{
		using (GameHost game = new GameHost())
		{
			// Card 1 goes from level 1 to 3, and a card 8 is appended, making seven tiles, Card00
			// to Card06.
			game.EditData(OwnCards, "{\"card_uniq_id\":\"1\",\"card_id\":\"cr_000000\",\"lv\":\"1\"", "{\"card_uniq_id\":\"1\",\"card_id\":\"cr_000000\",\"lv\":\"3\"");
			game.EditData(OwnCards, "\n]}", ",\n{\"card_uniq_id\":\"8\",\"card_id\":\"cr_000100\"}\n]}");
			OpenFuse(game);
			game.Tap("BasePanel/Grid/Card00");
			game.Tap("FusePanel/Slots/Slot1");

			// The base card is no material; five slots take five materials, and the rest freeze.
			game.Tap("FuseInventoryPanel/Grid/Card00");
			Assert.False(GameHost.Shown("FuseInventoryPanel/Grid/Card00/Selected"));
			// Card01 to Card05 fill the five slots, so Card06 freezes and a tap on it selects
			// nothing.
			for (int i = 1; i <= 5; i++)
			{
				game.Tap("FuseInventoryPanel/Grid/Card0" + i);
			}
			Assert.True(GameHost.Shown("FuseInventoryPanel/Grid/Card06/Freezed"));
			game.Tap("FuseInventoryPanel/Grid/Card06");
			Assert.False(GameHost.Shown("FuseInventoryPanel/Grid/Card06/Selected"));
			// Unselecting Card02 frees a slot: Card05's tag drops from 5 to 4, and Card06 can then
			// take the fifth.
			game.Tap("FuseInventoryPanel/Grid/Card02");
			Assert.False(GameHost.Shown("FuseInventoryPanel/Grid/Card06/Freezed"));
			Assert.Equal("4", GameHost.Text("FuseInventoryPanel/Grid/Card05/Selected/Tag"));
			game.Tap("FuseInventoryPanel/Grid/Card06");
			Assert.Equal("5", GameHost.Text("FuseInventoryPanel/Grid/Card06/Selected/Tag"));
			// Level 3 base card: 300 coins a material.
			Assert.Equal("1,500", GameHost.Text("FuseInventoryPanel/Money"));
			// Five materials at 300 coins each come to 1,500; the fuse then ends in the shop's buy
			// message and sends no request.
			game.Tap("FuseInventoryPanel/ConfirmButton");

			game.Tap("FusePanel/FuseButton");
			game.Tap("ConfirmDialog/ConfirmButton");
			Assert.Equal("SHOP_GOLD_BUY_MESSAGE", GameHost.DialogContent());
			game.TapDialog("OKButton");
			// After the message the communicating panel is gone and the fuse button opens the
			// confirm dialog again, so the screen still works.
			Assert.False(CommunicatingPanel.IsActive());
			Assert.Equal(0, game.Requests("fuseUserCard.php"));
			game.Tap("FusePanel/FuseButton");
			Assert.True(GameHost.Shown("ConfirmDialog/ConfirmButton"));
		}
	}

	[Fact]
	public void EducateFeedsTheChosenCardsToMigiAndTheResultShowsTheLevelUp()
	{
		using (GameHost game = new GameHost())
		{
			OpenEducate(game);
			// Nothing chosen: the educate button takes no tap.
			Assert.False(TouchScreen.Tap("EducatePanel/FuseButton"));

			game.Tap("EducatePanel/Slots/Slot1");
			game.Tap("EducateInventoryPanel/Grid/Card02");
			game.Tap("EducateInventoryPanel/Grid/Card03");
			// 10 coins a card for each of Migi's six levels.
			Assert.Equal("120", GameHost.Text("EducateInventoryPanel/Money"));
			game.Tap("EducateInventoryPanel/ConfirmButton");
			Assert.Equal("Card 3", GameHost.Text("EducatePanel/Slots/Slot2/Name"));
			Assert.Equal("120", GameHost.Text("EducatePanel/Money"));

			game.Tap("EducatePanel/FuseButton");
			Assert.Equal("120", GameHost.Text("ConfirmDialog/Cost"));
			game.Tap("ConfirmDialog/ConfirmButton");
			game.Until(() => Application.loadedLevelName == "MigyEditMovie" && GameHost.Shown("Levels/Str"));
			game.Run(0.2f);
			// migi_id=0 with id00=3 and id01=4 for tiles Card02 and Card03; 1,000 − 120 leaves the
			// 880 coins asserted next.
			Assert.Equal(1, game.Requests("educateMigi.php {migi_id=0, id00=3, id01=4, session"));
			Assert.Equal(880, KjUser.User.submoney);
			Assert.Equal("Card 2", GameHost.Text("Cards/Card1/Name"));
			// Str shows the old level 1 first; the back button stays hidden while LevelUp shows
			// and appears once Str reads 2.
			Assert.Equal("1", GameHost.Text("Levels/Str"));
			game.Until(() => GameHost.Shown("LevelUp"));
			Assert.False(GameHost.Shown("BackButton"));
			game.Until(() => GameHost.Shown("BackButton"));
			Assert.Equal("2", GameHost.Text("Levels/Str"));
			game.Tap("BackButton");
			// Back on the educate screen, its panel shows the new level 2 as well.
			game.Until(() => Application.loadedLevelName == "Educate" && GameHost.Shown("EducatePanel/Levels/Str"));
			game.Run(0.2f);
			Assert.Equal("2", GameHost.Text("EducatePanel/Levels/Str"));
		}
	}

	[Fact]
	public void ARefusedEducateSaysSoAndStaysOnTheScreen()
	{
		using (GameHost game = new GameHost())
		{
			// The educate response is overwritten with a false result before the screen is opened.
			game.WriteData("api/card/educateMigi.php.json", "{\"result\":false}");
			OpenEducate(game);
			game.Tap("EducatePanel/Slots/Slot1");
			game.Tap("EducateInventoryPanel/Grid/Card02");
			game.Tap("EducateInventoryPanel/ConfirmButton");
			game.Tap("EducatePanel/FuseButton");
			game.Tap("ConfirmDialog/ConfirmButton");
			game.Until(() => GameHost.DialogContent() != null);
			Assert.Equal("Fail to educate migi!", GameHost.DialogContent());
			game.TapDialog("OKButton");
			game.Run(1f);
			Assert.Equal("Educate", Application.loadedLevelName);
			Assert.False(CommunicatingPanel.IsActive());
			// Migi's str level stays 1 and the coins stay at 1,000, so the refused educate changed
			// neither.
			Assert.Equal(1, KjUser.User.Migy.str_lv);
			Assert.Equal(1000, KjUser.User.submoney);
		}
	}
}
