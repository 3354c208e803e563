// The gacha: its list, drawing once and many, the result movie; the treasure boxes: the slots, starting,
// skipping, buying and collecting, and the box movie (issue: gacha and treasure boxes).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Walks a signed-up player from the main menu through the gacha pages and draws, the gacha result
/// movie, and the treasure-box screen's slots. Replies in the data folder, edited with EditData
/// before or during a test, steer what the server answers. Helpers wait for a page to slide to x 0
/// and for the communicating panel to close before the next tap or assert. Dialog content is read
/// as localization keys joined with numbers, for example price 100, count 1. Request counts are
/// matched on endpoint and parameters.
/// </summary>
public class GachaTests
{
	private const string User = "api/game/load.php.json";
	private const string GachaList = "api/gacha/getGachaList.php.json";
	private const string Draw = "api/gacha/buyGachaAsync_kj.php.json";
	private const string Slots = "api/tcard/checkSlots.php.json";
	/// <summary>
	/// The first and second gacha page clones, addressed by index.
	/// </summary>
	private const string Page1 = "GachaPage(Clone)[1]";
	private const string Page2 = "GachaPage(Clone)[2]";

	/// <summary>
	/// Pages slide sideways, so a page counts as in place only when it exists and sits at local x
	/// 0.
	/// </summary>
	private static bool Centred(string page)
	{
		GameObject go = GameHost.Find(page);
		return go != null && go.transform.localPosition.x == 0f;
	}

	/// <summary>
	/// From the main menu into the gacha screen, its first page in place.
	/// </summary>
	private static void OpenGacha(GameHost game)
	{
		game.Tap("Icons/GachaIcon");
		// The wait also covers the communicating panel, so the page's labels are filled before any
		// assert reads them.
		game.Until(() => Application.loadedLevelName == "Gacha" && Centred(Page1) && !CommunicatingPanel.IsActive());
	}

	private static void ToCoinGacha(GameHost game)
	{
		game.Tap(Page1 + "/BackBG/TitleBar/RightArrow");
		game.Until(() => Centred(Page2));
	}

	/// <summary>
	/// Draws on the page shown, confirming the price, up to the result movie's box.
	/// </summary>
	private static void DrawToMovie(GameHost game, string page, string button)
	{
		game.Tap(page + "/" + button);
		// The price confirmation is a dialog, and OK sends the draw.
		game.TapDialog("OKButton");
		game.Until(() => Application.loadedLevelName == "GachaMovie2" && GameHost.Shown("Boxes/GoldBox"));
	}

	/// <summary>
	/// From the main menu into the treasure-box screen, past its help page.
	/// </summary>
	private static void OpenBoxes(GameHost game)
	{
		game.Tap("Icons/PowerUpIcon");
		game.Tap("PowerUpMenu(Clone)/Grid/cardopen");
		game.Until(() => Application.loadedLevelName == "CardOpen" && GameHost.Shown("RookieHelpPanel(Clone)/CloseButton"));
		game.Tap("RookieHelpPanel(Clone)/CloseButton");
	}

	private static string Sprite(string path)
	{
		return GameHost.Find(path).GetComponent<UISprite>().spriteName;
	}

	[Fact]
	public void TheGachaListShowsEachGachaWithItsPriceBannerAndLinksAndPagesOn()
	{
		using (GameHost game = new GameHost())
		{
			// The coin gacha gets a banner file the server does not have, so the page can be
			// checked to hide it.
			game.EditData(GachaList, "\"image_prefix\":\"co_\",\"banner\":\"tips_1.jpg\"", "\"image_prefix\":\"co_\",\"banner\":\"none.jpg\"");
			game.StartToMenu();
			OpenGacha(game);
			Assert.Equal("Crystal gacha", GameHost.Text(Page1 + "/BackBG/TitleBar/Title"));
			Assert.Equal("50", GameHost.Text(Page1 + "/OnceButton/Price"));
			Assert.Equal("500", GameHost.Text(Page1 + "/ManyButton/Price"));
			Assert.Equal("crystal", Sprite(Page1 + "/OnceButton/Icon"));
			Assert.Equal("cr_gacha_btn_10", Sprite(Page1 + "/ManyButton"));
			// The banner texture arrives after the page is shown, so the test waits for it.
			game.Until(() => GameHost.Find(Page1 + "/Banner").GetComponent<UITexture>().mainTexture != null);
			game.Tap(Page1 + "/SikinButton");
			game.Tap(Page1 + "/TokushoButton");
			// The two link buttons open the payment-law pages.
			Assert.Contains("OpenURL http://www.game-shop.example/kessai/", game.Output);
			Assert.Contains("OpenURL http://www.game-shop.example/specifictrade/", game.Output);

			ToCoinGacha(game);
			Assert.False(Centred(Page1));
			Assert.Equal("Coin gacha", GameHost.Text(Page2 + "/BackBG/TitleBar/Title"));
			// The first draw's prices, in coins: no payment-law links.
			Assert.Equal("100", GameHost.Text(Page2 + "/OnceButton/Price"));
			Assert.Equal("900", GameHost.Text(Page2 + "/ManyButton/Price"));
			Assert.Equal("gold", Sprite(Page2 + "/ManyButton/Icon"));
			Assert.False(GameHost.Shown(Page2 + "/SikinButton"));
			// A banner that cannot be had is hidden.
			Assert.False(GameHost.Shown(Page2 + "/Banner"));

			// After the last page, the first again.
			game.Tap(Page2 + "/BackBG/TitleBar/RightArrow");
			game.Until(() => Centred(Page1));
		}
	}

	[Fact]
	public void DrawingOnceTakesTheCardAndTheMovieShowsItLargeWithItsRarity()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			OpenGacha(game);
			game.EditData("api/card/getUserCardList.php.json", "\n]}", ",\n{\"card_uniq_id\":\"7\",\"card_id\":\"cr_000202\"}\n]}");
			ToCoinGacha(game);
			game.Tap(Page2 + "/OnceButton");
			// The dialog joins its keys with the price 100 and the count 1.
			Assert.Equal("GACHA_BUTTON_TEXT6100GACHA_BUTTON_TEXT71GACHA_BUTTON_TEXT3", GameHost.DialogContent());
			game.TapDialog("OKButton");
			game.Until(() => Application.loadedLevelName == "GachaMovie2" && GameHost.Shown("Boxes/GoldBox"));
			// The draw sends gacha 2002 with count 1. The end call carries p0001, the purchase id
			// the draw returned.
			Assert.Equal(1, game.Requests("buyGachaAsync_kj.php {gacha_id=2002, count=1,"));
			Assert.Equal(1, game.Requests("buyGachaAsync_end.php {purchase_id=p0001,"));
			// The card list was edited after the gacha opened, so the list fetched after the draw
			// holds the seventh card.
			Assert.Equal(7, KjUser.OwnCardCount);
			// Coins: the plain box.
			Assert.False(GameHost.Shown("Boxes/CrystalBox"));

			game.Tap("Boxes/GoldBox");
			game.Until(() => GameHost.Shown("Lights/GachaLight(Clone)"));
			// By the time the lights show, the lid has risen above 10.
			Assert.True(GameHost.Find("GoldBox/Lid").transform.localPosition.y > 10f);
			game.Until(() => GameHost.Shown("BackButton"), 6f);
			Assert.Equal("Card 3", GameHost.Text("BigCard/Card/Name"));
			Assert.True(GameHost.Shown("CardsPanel/RareTxt(Clone)/Get"));
			// The skip button is hidden once the result is shown.
			Assert.False(GameHost.Shown("SkipButton"));

			game.Tap("BackButton");
			// Back returns to the gacha screen with the first page in place again.
			game.Until(() => Application.loadedLevelName == "Gacha" && Centred(Page1));
		}
	}

	[Fact]
	public void DrawingManyFillsTheGridAndWaitsOnEachNewCard()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			OpenGacha(game);
			ToCoinGacha(game);
			DrawToMovie(game, Page2, "ManyButton");
			// Ten draws are sent as count 10.
			Assert.Equal(1, game.Requests("buyGachaAsync_kj.php {gacha_id=2002, count=10,"));
			game.Tap("Boxes/GoldBox");

			// The third card is new: it is shown large until the screen is touched.
			game.Until(() => GameHost.Shown("BigCard"), 8f);
			Assert.Equal("Card 3", GameHost.Text("BigCard/Card/Name"));
			Assert.True(GameHost.Shown("Grid/Card02"));
			game.Run(1f);
			// While the large card waits, the grid does not go on to the third slot.
			Assert.False(GameHost.Shown("Grid/Card03"));
			// A touch dismisses the large card and the grid carries on, the new card marked.
			game.Touch();
			Assert.False(GameHost.Shown("BigCard"));
			Assert.True(GameHost.Shown("Grid/Card03/Flashing/NewIcon"));
			game.Until(() => GameHost.Shown("BackButton"), 4f);
			Assert.True(GameHost.Shown("Grid/Card10"));
			// The grid stops at ten cards, and only new cards get the icon.
			Assert.False(GameHost.Shown("Grid/Card11"));
			Assert.False(GameHost.Shown("Grid/Card02/Flashing/NewIcon"));
			Assert.Equal("Card 2", GameHost.Text("Grid/Card09/Name"));
		}
	}

	[Fact]
	public void ASkipWhileTheLightsRiseShowsTheResultOnce()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			OpenGacha(game);
			ToCoinGacha(game);
			DrawToMovie(game, Page2, "OnceButton");
			game.Tap("Boxes/GoldBox");
			game.Until(() => GameHost.Shown("Lights/GachaLight(Clone)"));
			// The skip is tapped while the lights are still rising.
			game.Tap("SkipButton");
			game.Until(() => GameHost.Shown("BackButton"), 6f);
			game.Run(0.5f);
			// Exactly one rarity text shows that the skip and the normal ending did not both show
			// the result.
			Assert.Single(UnityEngine.Object.FindObjectsOfType<RareTextEffect>());
		}
	}

	[Fact]
	public void AFullCardBoxOffersTheExtensionBeforeADrawOrACollect()
	{
		using (GameHost game = new GameHost())
		{
			// Six cards in a box of six.
			game.EditData(User, "\"max_cards\":50", "\"max_cards\":6");
			game.StartToMenu();
			OpenGacha(game);
			game.Tap(Page1 + "/OnceButton");
			game.TapDialog("OKButton");
			// This key comes with the offer to extend the box.
			Assert.Equal("Mail_FullCard2", GameHost.DialogContent());
			game.TapDialog("OKButton");
			Assert.True(GameHost.Shown("ExtensionCardPanel(Clone)/YesButton"));
			game.Tap("ExtensionCardPanel(Clone)/NoButton");

			// The box extended ten times already: no shop.
			PlayerPrefs.SetInt("ExtensionCount", 10);
			game.Tap(Page1 + "/OnceButton");
			game.TapDialog("OKButton");
			// At ten extensions the message key changes and no extension panel opens.
			Assert.Equal("Mail_FullCard", GameHost.DialogContent());
			game.TapDialog("OKButton");
			Assert.Null(GameHost.Find("ExtensionCardPanel(Clone)"));

			// The box on the treasure-box screen is full too.
			game.Tap("StatusBar/HomeButton");
			game.Until(() => Application.loadedLevelName == "MainMenu" && GameHost.Shown("Icons/PowerUpIcon"));
			OpenBoxes(game);
			game.Tap("Slot1/Open/FinishButton");
			Assert.Equal("CardOpen_CardFull", GameHost.DialogContent());
			// Neither the gacha draw nor the box collect reached the server.
			Assert.Equal(0, game.Requests("buyGachaAsync_kj.php"));
		}
	}

	[Fact]
	public void TooFewCrystalsOfferTheCrystalShop()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			OpenGacha(game);
			// 500 crystals for ten draws; the player has 100.
			game.Tap(Page1 + "/ManyButton");
			game.TapDialog("OKButton");
			Assert.Equal("short_Crystal", GameHost.DialogContent());
			game.TapDialog("OKButton");
			// The crystal shop asks a first buyer's age first.
			Assert.True(GameHost.Shown("ageConfirmDialog(Clone)/OKButton"));
			// The shop opens without a request pending.
			Assert.False(CommunicatingPanel.IsActive());
			Assert.Equal(0, game.Requests("buyGachaAsync_kj.php"));
		}
	}

	[Fact]
	public void ARefusedListShowsNoPage()
	{
		using (GameHost game = new GameHost())
		{
			game.WriteData(GachaList, "{\"result\":false}");
			game.StartToMenu();
			TextWriter console = Console.Error;
			StringWriter errors = new StringWriter();
			// Error output is captured to catch any logged exception. The finally block restores
			// it even if a tap or wait fails.
			Console.SetError(errors);
			try
			{
				game.Tap("Icons/GachaIcon");
				game.Until(() => Application.loadedLevelName == "Gacha" && game.Requests("getGachaList.php") == 1 && !CommunicatingPanel.IsActive());
				game.Run(0.5f);
			}
			finally
			{
				Console.SetError(console);
			}
			Assert.DoesNotContain("Exception", errors.ToString());
			// A refused list creates no page at all.
			Assert.Null(GameHost.Find("GachaPage(Clone)"));
		}
	}

	[Fact]
	public void ARefusedDrawOrCollectStaysOnItsScreen()
	{
		using (GameHost game = new GameHost())
		{
			game.WriteData(Draw, "{\"result\":false}");
			game.StartToMenu();
			OpenGacha(game);
			game.Tap(Page1 + "/OnceButton");
			game.TapDialog("OKButton");
			game.Until(() => game.Requests("buyGachaAsync_kj.php") == 1 && !CommunicatingPanel.IsActive());
			game.Run(1f);
			Assert.Equal("Gacha", Application.loadedLevelName);
			// The refused draw sends no end call and stays on the gacha screen.
			Assert.Equal(0, game.Requests("buyGachaAsync_end.php"));

			game.Tap("StatusBar/HomeButton");
			game.Until(() => Application.loadedLevelName == "MainMenu" && GameHost.Shown("Icons/PowerUpIcon"));
			OpenBoxes(game);
			game.Tap("Slot1/Open/FinishButton");
			// Collecting a box sends the draw with slot_id=1, and its refusal is handled the same
			// way.
			game.Until(() => game.Requests("buyGachaAsync_kj.php {slot_id=1,") == 1 && !CommunicatingPanel.IsActive());
			game.Run(1f);
			Assert.Equal("CardOpen", Application.loadedLevelName);
			Assert.Equal(0, game.Requests("buyGachaAsync_end.php"));
		}
	}

	[Fact]
	public void TheBoxScreenShowsTheBoxesAndSlotsAndATimerThatRunsOutAsksAgain()
	{
		using (GameHost game = new GameHost())
		{
			// Slot 2's timer is left with two seconds.
			game.EditData(Slots, "\"remain\":\"3600\"", "\"remain\":\"2\"");
			game.StartToMenu();
			OpenBoxes(game);
			Assert.Equal("x5", GameHost.Text("Boxes/TCard1/Glass"));
			Assert.Equal("x2", GameHost.Text("Boxes/TCard1/Count"));
			Assert.Equal("x0", GameHost.Text("Boxes/TCard3/Count"));
			Assert.True(GameHost.Shown("Slot1/Open/FinishButton"));
			Assert.Equal("migi_open_b3", Sprite("Slot1/Open/Migi"));
			Assert.True(GameHost.Shown("Slot3/Empty/BoxOpenIcon"));
			Assert.True(GameHost.Shown("Slot4/Close/ExtensionButton"));
			Assert.Equal("50CardOpen_SlotOpen", GameHost.Text("Slot4/Close/ExtensionButton/Label"));
			// Two seconds remaining are shown as 00:00:02.
			Assert.Equal("CardOpen_Remain00:00:02", GameHost.Text("Slot2/Open/Time"));
			Assert.Equal("10CardOpen_SpeedUp_Title", GameHost.Text("Slot2/Open/SpeedUpButton/Label"));

			// The server has finished the box when the timer runs out; the screen asks once.
			game.EditData(Slots, "\"status\":\"1\"", "\"status\":\"2\"");
			game.Until(() => GameHost.Shown("Slot2/Open/FinishButton"), 5f);
			Assert.Equal("migi_open_a3", Sprite("Slot2/Open/Migi"));
			game.Run(1f);
			// Two checks were made: the one when the screen opened and the single one when the
			// timer ran out.
			Assert.Equal(2, game.Requests("checkSlots.php"));
		}
	}

	[Fact]
	public void StartingASlotSpendsShardsOnTheChosenBox()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			OpenBoxes(game);
			// These replies are read after the start, so they show one box left and slot 3
			// running.
			game.WriteData("api/tcard/getUserTCards.php.json", "{\"result\":true,\"entry\":[{\"rare\":\"0\",\"cost\":\"5\",\"count\":\"1\"}]}");
			game.EditData(Slots, "{\"slot_id\":\"3\",\"status\":\"0\",\"cost\":\"0\",\"remain\":\"0\"", "{\"slot_id\":\"3\",\"status\":\"1\",\"cost\":\"0\",\"remain\":\"3600\"");
			game.Tap("Slot3/Empty/BoxOpenIcon");
			// Before the start the dialog shows the two boxes the player holds.
			Assert.Equal("x2", GameHost.Text("SelectTCardDialog/Cards/TCard1/Count"));
			game.Tap("SelectTCardDialog/Cards/TCard1");
			Assert.False(GameHost.Shown("SelectTCardDialog"));
			// Starting this box costs 5.
			Assert.Equal("Common_Loupe5CardOpen_StartSlot", GameHost.DialogContent());
			game.TapDialog("OKButton");
			// The screen asks for the slots again after the start, and the test waits for that
			// second check.
			game.Until(() => game.Requests("checkSlots.php") == 2 && !CommunicatingPanel.IsActive());
			Assert.Equal(1, game.Requests("startSlot.php {slot_id=3, rare=0,"));
			// Ten shards less the five spent.
			Assert.Equal("5", GameHost.Text("StatusBar/Shard"));
			Assert.Equal("x1", GameHost.Text("Boxes/TCard1/Count"));
			Assert.True(GameHost.Shown("Slot3/Open/SpeedUpButton"));
			Assert.Equal("migi_open_a2", Sprite("Slot3/Open/Migi"));
		}
	}

	[Fact]
	public void ABoxThePlayerLacksOrCannotPayForStartsNothing()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			OpenBoxes(game);
			game.Tap("Slot3/Empty/BoxOpenIcon");
			game.Tap("SelectTCardDialog/Cards/TCard3");
			// The third box has a count of x0, so the player lacks it.
			Assert.Equal("CardOpen_short_Box", GameHost.DialogContent());
			game.TapDialog("OKButton");

			// 15 shards; the player has 10.
			game.Tap("Slot3/Empty/BoxOpenIcon");
			game.Tap("SelectTCardDialog/Cards/TCard2");
			game.TapDialog("OKButton");
			Assert.Equal("CardOpen_short_Loupe", GameHost.DialogContent());
			game.TapDialog("OKButton");
			// Too few shards lead to the shop, and no start is sent.
			Assert.True(GameHost.Shown("MainShop(Clone)"));
			Assert.Equal(0, game.Requests("startSlot.php"));
		}
	}

	[Fact]
	public void SkippingSpendsCrystalsAndBuyingASlotOpensIt()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			OpenBoxes(game);
			// The next check reports slot 2 finished, as it would be after the skip.
			game.EditData(Slots, "{\"slot_id\":\"2\",\"status\":\"1\"", "{\"slot_id\":\"2\",\"status\":\"2\"");
			game.Tap("Slot2/Open/SpeedUpButton");
			// A skip costs 10 crystals, so 100 crystals become 90.
			Assert.Equal("Common_Crystal10CardOpen_SpeedUp", GameHost.DialogContent());
			game.TapDialog("OKButton");
			game.Until(() => GameHost.Shown("Slot2/Open/FinishButton"));
			Assert.Equal(1, game.Requests("skipSlot.php {slot_id=2,"));
			Assert.Equal("90", GameHost.Text("StatusBar/Crystal"));

			game.EditData(Slots, "{\"slot_id\":\"4\",\"status\":\"-1\"", "{\"slot_id\":\"4\",\"status\":\"0\"");
			// Slot 4 is now open and the user reply holds 40 crystals, the balance after paying 50
			// for the slot.
			game.EditData(User, "\"money\":100", "\"money\":40");
			game.Tap("Slot4/Close/ExtensionButton");
			Assert.Equal("Common_Crystal50CardOpen_SlotOpen_Dialog", GameHost.DialogContent());
			game.TapDialog("OKButton");
			game.Until(() => GameHost.Shown("Slot4/Empty/BoxOpenIcon") && !CommunicatingPanel.IsActive());
			Assert.Equal(1, game.Requests("buySlot.php {slot_id=4,"));
			// The status bar takes the new balance from the reloaded user.
			Assert.Equal("40", GameHost.Text("StatusBar/Crystal"));
		}
	}

	[Fact]
	public void CollectingGivesTheCardsAndTheMovieReturnsToTheBoxes()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			OpenBoxes(game);
			game.Tap("Slot1/Open/FinishButton");
			game.Until(() => Application.loadedLevelName == "TGachaMovie2" && GameHost.Shown("CardDetail(Clone)/Card/Name"));
			Assert.Equal(1, game.Requests("buyGachaAsync_kj.php {slot_id=1,"));
			// The draw for slot 1 gets p0001, and the end call carries it.
			Assert.Equal(1, game.Requests("buyGachaAsync_end.php {purchase_id=p0001,"));
			// The end call gives the whole card list.
			Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, KjUser.OwnCards.Select(card => card.card_uniq_id));
			Assert.Equal("Card 3", GameHost.Text("CardDetail(Clone)/Card/Name"));

			Assert.False(GameHost.Shown("BackButton"));
			// The back button appears only after the movie ends, within 8 seconds.
			game.Until(() => GameHost.Shown("BackButton"), 8f);
			game.Tap("BackButton");
			// Back returns to the box screen.
			game.Until(() => Application.loadedLevelName == "CardOpen" && GameHost.Shown("Slot1/Open/FinishButton"));
		}
	}
}
