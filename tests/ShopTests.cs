// The shop: the age check, the crystal shop with the billing stand-in, the coin and shard shops, the stamina
// refill, the card-box extension and the shop window itself (issue: shop and billing).
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Server data files the tests rewrite with EditData; Window is the name of the one shop
	/// window.
	/// </summary>
	private const string User = "api/game/load.php.json";
	private const string UserMoney = "api/payment/getUserMoney.php.json";
	private const string Window = "MainShop(Clone)";

	/// <summary>
	/// The device of a player who passed the age check earlier, born in May 1990.
	/// </summary>
	private static void StartToMenuAsAnAdult(GameHost game)
	{
		// Setting these after the menu is reached makes later crystal-shop openings skip the age
		// dialog.
		game.StartToMenu();
		PlayerPrefs.SetInt("BuyFirstTime", 1);
		PlayerPrefs.SetString("BirthDay", new DateTime(1990, 5, 1).ToString());
	}

	private static void OpenShop(GameHost game, string button)
	{
		// The shop menu opens only when absent, so several OpenShop calls in a row reuse the menu
		// already shown.
		if (GameHost.Find("ShopMenu(Clone)") == null)
		{
			game.Tap("Icons/ShopIcon");
		}
		game.Tap("ShopMenu(Clone)/" + button);
	}

	private static void Buy(GameHost game, string list, string item)
	{
		game.Tap(Window + "/Body/" + list + "/" + item);
		// Every purchase is confirmed in a dialog before it is sent.
		game.TapDialog("OKButton");
	}

	private static void CrystalShopReady(GameHost game)
	{
		OpenShop(game, "CrystalButton");
		// Waits for the balance request and for the communicating panel to close, so prices and
		// balance are filled before any assertion.
		game.Until(() => game.Requests("payment/getUserMoney.php") > 0 && !CommunicatingPanel.IsActive());
	}

	private static void EnterBirth(GameHost game, string year, string month)
	{
		// With no age recorded, the crystal button opens the age dialog instead of the shop.
		game.Tap("ShopMenu(Clone)/CrystalButton");
		game.Type("ageConfirmDialog(Clone)/Year", year);
		game.Type("ageConfirmDialog(Clone)/Month", month);
		game.Tap("ageConfirmDialog(Clone)/OKButton");
	}

	[Fact]
	public void TheAgeCheckRefusesABadDateKeepsAValidOneAndTurnsAMinorAway()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			game.Tap("Icons/ShopIcon");
			// A year with a letter and month 13 are both refused, and nothing is stored.
			EnterBirth(game, "19x0", "5");
			Assert.Equal("AGE_CHECK_ERROR", GameHost.DialogContent());
			game.TapDialog("OKButton");
			EnterBirth(game, "1990", "13");
			Assert.Equal("AGE_CHECK_ERROR", GameHost.DialogContent());
			game.TapDialog("OKButton");
			Assert.Equal(0, PlayerPrefs.GetInt("BuyFirstTime", 0));

			// 15 years before this year is accepted and stored as the first of the month. The shop
			// then stays closed, and a second tap turns the user away without any payment list
			// request.
			int year = DateTime.Today.Year - 15;
			EnterBirth(game, year.ToString(), "4");
			Assert.Equal("AGE_CHECK_OK", GameHost.DialogContent());
			game.TapDialog("OKButton");
			Assert.Equal(1, PlayerPrefs.GetInt("BuyFirstTime", 0));
			Assert.Equal(new DateTime(year, 4, 1), Convert.ToDateTime(PlayerPrefs.GetString("BirthDay")));
			Assert.Null(GameHost.Find(Window));

			game.Tap("ShopMenu(Clone)/CrystalButton");
			Assert.Equal("AGE_CHECK_SORRY", GameHost.DialogContent());
			Assert.Null(GameHost.Find(Window));
			Assert.Equal(0, game.Requests("payment/list"));
		}
	}

	[Fact]
	public void TheCrystalShopOpensFromTheMonthOfTheTwentiethBirthday()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			PlayerPrefs.SetInt("BuyFirstTime", 1);
			// Born on the first of next month 20 years ago is still under 20 and refused; this
			// month 20 years ago opens the shop.
			DateTime nextMonth = DateTime.Today.AddMonths(1).AddYears(-20);
			PlayerPrefs.SetString("BirthDay", new DateTime(nextMonth.Year, nextMonth.Month, 1).ToString());
			OpenShop(game, "CrystalButton");
			Assert.Equal("AGE_CHECK_SORRY", GameHost.DialogContent());
			game.TapDialog("OKButton");

			DateTime thisMonth = DateTime.Today.AddYears(-20);
			PlayerPrefs.SetString("BirthDay", new DateTime(thisMonth.Year, thisMonth.Month, 1).ToString());
			game.Tap("ShopMenu(Clone)/CrystalButton");
			Assert.True(GameHost.Shown(Window));
		}
	}

	[Fact]
	public void TheCrystalShopShowsPricesAndBalanceAndAnUnpaidPurchaseEndsInTheFailedDialog()
	{
		using (GameHost game = new GameHost())
		{
			// The server's balance moved on since the user was loaded; the fifth product is one the
			// store does not sell, so its price stays the payment list's.
			game.EditData(UserMoney, "\"money\":100", "\"money\":120");
			game.EditData("api/rest/payment/list.json", "\"item005\"", "\"item009\"");
			StartToMenuAsAnAdult(game);
			CrystalShopReady(game);

			Assert.Equal("SHOP_CRYSTAL_TITLE", GameHost.Text(Window + "/Title"));
			Assert.Equal("5個", GameHost.Text("GoldShop/Item2/Num"));
			Assert.Equal("\u00a5500", GameHost.Text("GoldShop/Item2/Price"));
			Assert.Equal("\u00a53900", GameHost.Text("GoldShop/Item5/Price"));
			Assert.Equal("120SHOP_CRYSTAL_COUNTNAME", GameHost.Text(Window + "/Have/Num"));
			Assert.Equal("120", GameHost.Text("StatusBar/Crystal"));

			// With no purchase answer set, the purchase fails. The failed dialog is followed by a
			// second balance request.
			Buy(game, "GoldShop", "Item2");
			game.Until(() => GameHost.DialogContent() == "Error_PurchaseFailed");
			game.TapDialog("OKButton");
			game.Until(() => game.Requests("payment/getUserMoney.php") == 2 && !CommunicatingPanel.IsActive());

			// The shop takes the next purchase.
			Buy(game, "GoldShop", "Item1");
			game.Until(() => GameHost.DialogContent() == "Error_PurchaseFailed");
			// The later purchase fails the same way: no charge is sent and the balance stays 120.
			Assert.Equal(0, game.Requests("payment/charge"));
			Assert.Equal(120, KjUser.User.money);
		}
	}

	[Fact]
	public void APaidPurchaseSendsTheReceiptAndRefreshesTheBalanceAndAFailedReceiptSaysSo()
	{
		using (GameHost game = new GameHost())
		{
			StartToMenuAsAnAdult(game);
			CrystalShopReady(game);
			game.EditData(UserMoney, "\"money\":100", "\"money\":105");
			// A set answer makes the purchase succeed. The server's balance after it is 105.
			GoogleIAB.TestPurchaseAnswer = new GooglePurchase { orderId = "order-1", packageName = "game.package", productId = "com.ralrivel.11007.item002", purchaseToken = "token-1", signature = "signature-1", originalJson = "{}" };

			Buy(game, "GoldShop", "Item2");
			game.Until(() => GameHost.DialogContent() == "Shop_ThankyouForPurchase");
			// The receipt is JSON made from the purchase fields plus purchaseTime 0 and
			// purchaseState 0. It is sent as Base64 of its UTF-8 bytes in DATA, with STORE_ID=1.
			string receipt = "{\"orderId\":\"order-1\",\"packageName\":\"game.package\",\"productId\":\"com.ralrivel.11007.item002\",\"purchaseTime\":0,\"purchaseState\":0,\"purchaseToken\":\"token-1\"}";
			string charge = Charges(game).Single();
			Assert.Contains("STORE_ID=1", charge);
			Assert.Contains("DATA=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(receipt)), charge);
			Assert.Equal("105", GameHost.Text("StatusBar/Crystal"));
			Assert.Equal("105SHOP_CRYSTAL_COUNTNAME", GameHost.Text(Window + "/Have/Num"));
			game.TapDialog("OKButton");
			game.Until(() => game.Requests("payment/getUserMoney.php") == 3 && !CommunicatingPanel.IsActive());

			// With the charge answering 500, the charge is still sent (two in all), but the error
			// dialog comes with no new balance request (still 3).
			game.Server.SetStatus("api/rest/payment/charge/@coin", 500);
			GoogleIAB.TestPurchaseAnswer = new GooglePurchase { orderId = "order-2", productId = "com.ralrivel.11007.item001" };
			Buy(game, "GoldShop", "Item1");
			game.Until(() => GameHost.DialogContent() == "Error_InternalServerError");
			Assert.Equal(2, Charges(game).Count());
			Assert.Equal(3, game.Requests("payment/getUserMoney.php"));
		}
	}

	private static string[] Charges(GameHost game)
	{
		lock (game.Server.RequestLog)
		{
			// Copies the matching entries inside the lock, so callers count a fixed array rather
			// than the live log.
			return game.Server.RequestLog.Where(r => r.Contains("payment/charge")).ToArray();
		}
	}

	[Fact]
	public void TheCrystalShopLogsInAgainWhenTheSessionIsLost()
	{
		using (GameHost game = new GameHost())
		{
			StartToMenuAsAnAdult(game);
			// With the session cleared, opening the crystal shop logs in a second time and uses
			// the new session for the balance request.
			NxWWW.sessionId = null;
			CrystalShopReady(game);
			Assert.Equal(2, game.Requests("login/login.php"));
			Assert.Equal("standin-session-0001", NxWWW.sessionId);
			Assert.Equal(1, game.Requests("getUserMoney.php {dummy_field=1, session=standin-session-0001}"));
		}
	}

	[Fact]
	public void CoinAndShardShopsChangeCrystalsAndTooFewCrystalsLeadToTheCrystalShop()
	{
		using (GameHost game = new GameHost())
		{
			game.StartToMenu();
			OpenShop(game, "CoinButton");
			// Waits until the coin offers are filled from the server before reading them.
			game.Until(() => GameHost.Find("SilverShop/Item1/Price") != null && GameHost.Text("SilverShop/Item1/Price") == "1");
			Assert.Equal("100枚", GameHost.Text("SilverShop/Item1/Num"));
			Assert.Equal("1,000SHOP_GOLD_COUNTNAME", GameHost.Text(Window + "/Have/Num"));
			Buy(game, "SilverShop", "Item1");
			// One crystal buys 100 coins: coins go from 1,000 to 1,100 and crystals from 100 to
			// 99. Both changeMoney and changeMoney_end are sent.
			game.Until(() => GameHost.Text("StatusBar/Coin") == "1,100");
			Assert.Equal("99", GameHost.Text("StatusBar/Crystal"));
			Assert.Equal("1,100SHOP_GOLD_COUNTNAME", GameHost.Text(Window + "/Have/Num"));
			Assert.Equal(1, game.Requests("changeMoney.php {money_id=1,"));
			Assert.Equal(1, game.Requests("changeMoney_end.php {purchase_id=change-0001,"));

			OpenShop(game, "ShardButton");
			game.Until(() => GameHost.Find("GlassShop/Item1/Price") != null && GameHost.Text("GlassShop/Item1/Price") == "10");
			Buy(game, "GlassShop", "Item1");
			game.Until(() => GameHost.Text("StatusBar/Shard") == "11");
			// After the shard offer, the status bar shows 90 crystals and 11 shards; the end
			// request carries sub2=1.
			Assert.Equal("90", GameHost.Text("StatusBar/Crystal"));
			Assert.Equal("11SHOP_GLASS_COUNTNAME", GameHost.Text(Window + "/Have/Num"));
			Assert.Equal(1, game.Requests("changeMoney_end.php {purchase_id=change-0002, sub2=1,"));

			// 300 crystals for the fifth coin offer: too many.
			OpenShop(game, "CoinButton");
			game.Until(() => GameHost.Find("SilverShop/Item5/Price") != null && GameHost.Text("SilverShop/Item5/Price") == "300");
			Buy(game, "SilverShop", "Item5");
			// This offer costs 300 crystals, more than the user has, so short_Crystal is shown and
			// no third changeMoney is sent.
			Assert.Equal("short_Crystal", GameHost.DialogContent());
			game.TapDialog("OKButton");
			// The first crystal purchase asks the age first; the coin shop's communicating panel is gone.
			Assert.True(GameHost.Shown("ageConfirmDialog(Clone)/OKButton"));
			Assert.Null(GameHost.Find(Window));
			Assert.False(CommunicatingPanel.IsActive());
			Assert.Equal(2, game.Requests("payment/changeMoney.php"));
		}
	}

	[Fact]
	public void TheStaminaRefillSpendsACrystalAndWithoutOneOffersTheCrystalShop()
	{
		using (GameHost game = new GameHost())
		{
			// The user starts with 3 stamina and 1 crystal, so the refill can be bought exactly
			// once.
			game.EditData(User, "\"sta\":10", "\"sta\":3");
			game.EditData(User, "\"money\":100,", "\"money\":1,");
			StartToMenuAsAnAdult(game);
			Assert.Equal("3/10", GameHost.Text("StatusBar/StaminaBar/Stamina"));
			game.Tap("StatusBar/StaminaBar/RecoverButton");
			Assert.Equal("SHOP_STAMINA_TITLE", GameHost.Text(Window + "/Title"));

			// The server's user after the refill.
			game.EditData(User, "\"sta\":3", "\"sta\":10");
			game.EditData(User, "\"money\":1,", "\"money\":0,");
			game.Tap("BuyStaminaPanel(Clone)/YesButton");
			game.Until(() => GameHost.Text("StatusBar/StaminaBar/Stamina") == "10/10" && !CommunicatingPanel.IsActive());
			Assert.Equal("0", GameHost.Text("StatusBar/Crystal"));
			// One refill sends consumeMoney for item_cd 5001 at price 1, then consumeMoney_end and
			// upgradeStamina.
			Assert.Equal(1, game.Requests("consumeMoney.php {item_cd=5001, item_name=Upgrade Stamina, item_unit_price=1,"));
			Assert.Equal(1, game.Requests("consumeMoney_end.php {purchase_id=consume-0001,"));
			Assert.Equal(1, game.Requests("stamina/upgradeStamina.php"));

			game.Tap("BuyStaminaPanel(Clone)/YesButton");
			// With 0 crystals a second refill is refused before any request. The crystal shop
			// opens without the age dialog, because the age is recorded.
			Assert.Equal("short_Crystal", GameHost.DialogContent());
			game.TapDialog("OKButton");
			game.Until(() => game.Requests("payment/getUserMoney.php") > 0);
			Assert.Equal("SHOP_CRYSTAL_TITLE", GameHost.Text(Window + "/Title"));
			Assert.Equal(1, game.Requests("payment/consumeMoney.php"));
		}
	}

	[Fact]
	public void TheCardBoxExtensionRaisesTheLimitAndClosesUntilTheTenthIsBought()
	{
		using (GameHost game = new GameHost())
		{
			StartToMenuAsAnAdult(game);
			OpenShop(game, "CardBoxButton");
			Assert.Equal("50", GameHost.Text("ExtensionCardPanel(Clone)/Max"));
			// The limit rises by 5 per extension, from 50 to 55.
			Assert.Equal("55", GameHost.Text("ExtensionCardPanel(Clone)/Next"));

			// The server's user after the purchase, so max_cards reads 55 afterwards.
			game.EditData(User, "\"max_cards\":50", "\"max_cards\":55");
			game.Tap("ExtensionCardPanel(Clone)/YesButton");
			game.Until(() => GameHost.DialogContent() == "CardBoxUpdate");
			Assert.Equal(55, KjUser.User.max_cards);
			Assert.Equal(1, game.Requests("item/buyItemShop.php {item_id=is_100001, count=1,"));
			Assert.Equal(1, PlayerPrefs.GetInt("ExtensionCount"));
			game.TapDialog("OKButton");
			game.Until(() => GameHost.Find(Window) == null);

			// At 10 extensions the limits are hidden, and Yes shows Extension_max_count without
			// another buyItemShop request.
			PlayerPrefs.SetInt("ExtensionCount", 10);
			OpenShop(game, "CardBoxButton");
			Assert.False(GameHost.Shown("ExtensionCardPanel(Clone)/Max"));
			game.Tap("ExtensionCardPanel(Clone)/YesButton");
			Assert.Equal("Extension_max_count", GameHost.DialogContent());
			Assert.Equal(1, game.Requests("item/buyItemShop.php"));
		}
	}

	[Fact]
	public void ClosingTheShopPlaysItsTweenAndRemovesTheOneWindow()
	{
		using (GameHost game = new GameHost())
		{
			StartToMenuAsAnAdult(game);
			OpenShop(game, "CoinButton");
			OpenShop(game, "ShardButton");
			// Opening a second shop from the menu reuses the one MainShop window.
			Assert.Single(UnityEngine.Object.FindObjectsOfType<MainShop>());
			Assert.True(ShopController.IsShopActive);

			Assert.True(TouchScreen.Tap(Window + "/CloseButton"));
			game.Run(0.1f);
			// Closing starts a shrinking tween; the shop counts as active until the window is
			// destroyed, within 0.6 seconds.
			Assert.True(GameHost.Find(Window).transform.localScale.x < 1f);
			Assert.True(ShopController.IsShopActive);
			game.Run(0.5f);
			Assert.Null(GameHost.Find(Window));
			Assert.False(ShopController.IsShopActive);

			// The window goes with the shop menu that opened it.
			OpenShop(game, "StaminaButton");
			// Closing the shop menu removes its shop window at once.
			game.Tap("ShopMenu(Clone)/CloseButton");
			Assert.Null(GameHost.Find("ShopMenu(Clone)"));
			Assert.False(ShopController.IsShopActive);
		}
	}
}
