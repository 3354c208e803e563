// Stand-in for Prime31's Google In-App Billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo).
// There is no Play Store here and nothing is paid: init answers billing supported; queryInventory answers the
// asked products that the store sells (GoogleIAB.Products: the crystal products of the server stand-in's payment
// list, with their prices) and no purchases; purchaseProduct fails with "no payment here". Only a test may set
// GoogleIAB.TestPurchaseAnswer, which makes the next purchase succeed with that purchase. Answers come as
// GoogleIABManager's events on a later frame, as the plugin's come from Java.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleIAB
{
	// The products the store sells (productId and price).
	public static List<GoogleSkuInfo> Products = new List<GoogleSkuInfo>
	{
		new GoogleSkuInfo { productId = "com.ralrivel.11007.item001", price = "\u00a5100" },
		new GoogleSkuInfo { productId = "com.ralrivel.11007.item002", price = "\u00a5500" },
		new GoogleSkuInfo { productId = "com.ralrivel.11007.item003", price = "\u00a5900" },
		new GoogleSkuInfo { productId = "com.ralrivel.11007.item004", price = "\u00a52000" },
		new GoogleSkuInfo { productId = "com.ralrivel.11007.item005", price = "\u00a53900" },
	};

	// Test-only: when set, the next purchaseProduct succeeds with this purchase (and clears it). Null by default.
	public static GooglePurchase TestPurchaseAnswer;

	public static void init(string publicKey)
	{
		Debug.Log("[GoogleIAB] init");
		GoogleIABManager.Answer(GoogleIABManager.raiseBillingSupported);
	}

	public static void setAutoVerifySignatures(bool shouldVerify)
	{
		Debug.Log("[GoogleIAB] setAutoVerifySignatures " + shouldVerify);
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("[GoogleIAB] queryInventory " + string.Join(", ", skus));
		List<GoogleSkuInfo> known = new List<GoogleSkuInfo>();
		foreach (GoogleSkuInfo info in Products) {
			if (Array.IndexOf(skus, info.productId) >= 0) {
				known.Add(info);
			}
		}
		GoogleIABManager.Answer(() => GoogleIABManager.raiseQueryInventorySucceeded(new List<GooglePurchase>(), known));
	}

	public static void purchaseProduct(string sku)
	{
		purchaseProduct(sku, string.Empty);
	}

	public static void purchaseProduct(string sku, string developerPayload)
	{
		GooglePurchase purchase = TestPurchaseAnswer;
		TestPurchaseAnswer = null;
		if (purchase != null) {
			Debug.Log("[GoogleIAB] purchaseProduct " + sku + ": the test's purchase " + purchase.orderId);
			GoogleIABManager.Answer(() => GoogleIABManager.raisePurchaseSucceeded(purchase));
		} else {
			Debug.Log("[GoogleIAB] purchaseProduct " + sku + ": no payment here");
			GoogleIABManager.Answer(() => GoogleIABManager.raisePurchaseFailed("no payment here"));
		}
	}

	public static void consumeProduct(string sku)
	{
		Debug.Log("[GoogleIAB] consumeProduct " + sku);
	}
}

// The plugin's event object: a GameObject "GoogleIABManager" (kept across scenes) whose Update raises the
// answers GoogleIAB queued.
public class GoogleIABManager : MonoBehaviour
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;

	private static GoogleIABManager manager;
	private List<Action> answers = new List<Action>();

	internal static void Answer(Action answer)
	{
		if (manager == null) {
			GameObject go = new GameObject("GoogleIABManager");
			DontDestroyOnLoad(go);
			manager = go.AddComponent<GoogleIABManager>();
		}
		manager.answers.Add(answer);
	}

	void Update()
	{
		List<Action> now = answers;
		answers = new List<Action>();
		foreach (Action answer in now) {
			answer();
		}
	}

	internal static void raiseBillingSupported()
	{
		if (billingSupportedEvent != null) billingSupportedEvent();
	}

	internal static void raiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
	}

	internal static void raisePurchaseSucceeded(GooglePurchase purchase)
	{
		if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase);
	}

	internal static void raisePurchaseFailed(string error)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent(error);
	}
}

public class GooglePurchase
{
	public enum GooglePurchaseState { Purchased, Canceled, Refunded }

	public string packageName { get; set; }
	public string orderId { get; set; }
	public string productId { get; set; }
	public long purchaseTime { get; set; }
	public GooglePurchaseState purchaseState { get; set; }
	public string purchaseToken { get; set; }
	public string signature { get; set; }
	public string originalJson { get; set; }
}

public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string price { get; set; }
}
