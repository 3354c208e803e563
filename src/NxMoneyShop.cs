/*
 * Runs the in-app currency shop as a per-frame state machine over the status field of the
 * NxShopBase component on the same GameObject. Update reads that status each frame and either
 * moves it on directly or starts a coroutine, which first switches to a matching "-ing" status so
 * the same request is not started again next frame. The online path gets a secure ticket, then
 * logs in to the API server and the game server, fetches the payment list, checks the store
 * inventory and fetches the user's balance, then waits in Ready until Purchase is called. Store
 * results arrive through static NxOnline events, subscribed in OnEnable and removed in OnDisable.
 * Every failure goes through OpenErrorDialog, which records where the dialog's OK and back actions
 * lead; NextStatus and BackStatus then apply those targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Prime31;

public class NxMoneyShop : MonoBehaviour {

	/// <summary>
	/// Passed as the nickname when a secure ticket is requested.
	/// </summary>
	private string nickname = "hogehoge";
	private NxShopBase shopBase;
	private NxOnline nxOnline;
	private NxAPIServer nxAPIServer;
	private NorvaNoServer norvaNoServer;
	/// <summary>
	/// Built in Awake from the bundle prefix, the game id and a dot; payment-list product ids that
	/// lack it are given it.
	/// </summary>
	private string productIdPrefix;
	/// <summary>
	/// Product entries shown in the shop. The whole array is replaced either by a fixed table or by
	/// one built from paymentList; setPrice and DoPurchaseOnEditor find entries by ProductId.
	/// </summary>
	private NxShopBase.MoneyInfo[] moneyInfo;
	/// <summary>
	/// Filled by accessPaymentList with one dictionary of five string fields per product; recreated
	/// on every successful list fetch.
	/// </summary>
	private List<object> paymentList;

	/// <summary>
	/// Blocks a second Purchase while one is running. Cleared on a failed list fetch, on
	/// purchaseFail, on entering GetUserInfo, and whenever a balance response arrives.
	/// </summary>
	private bool nowPurchasing;
	private string userId;
	private string transactionReceipt;
	/// <summary>
	/// Set by Purchase; used for the analytics suffix and passed to MoneyShop_DonePurchase after
	/// each balance fetch.
	/// </summary>
	private string lastProductId;

	private NxShopBase.Status	nextStatus;		// OKボタンが押されたときどこに遷移するか。YES/NOのときは使わない。
	private NxShopBase.Status	backStatus;		// ダイアログの外をクリック/BackKeyが押されたときどこに遷移するか
	/// <summary>
	/// Number of further unreachable checks to wait before the network error dialog is shown again.
	/// </summary>
	private int					delayCount;

	public NxMoneyShop() {
	
	}
	
	void Awake() {
		// All four components must be on this GameObject, or the later calls on them throw.
		shopBase = GetComponent<NxShopBase>();
		productIdPrefix = NxOnlineConstants.BundleIdPrefix + NxOnlineConstants.GameId + ".";
		nxOnline = GetComponent<NxOnline>();
		nxAPIServer = GetComponent<NxAPIServer>();
		norvaNoServer = GetComponent<NorvaNoServer>();
	}

	void Start () {
	}

	void Update () {
		switch (shopBase.status) {
		case NxShopBase.Status.MoneyShop_Initial:
			// The status changes before the dialog opens, so the dialog opens only once rather
			// than on every frame.
			shopBase.status = NxShopBase.Status.MoneyShop_Start;
			shopBase.MoneyShop_OpenDialog();		// いったんここでダイアログを処理する
			break;

		case NxShopBase.Status.MoneyShop_DonePurchase:
			break;

		case NxShopBase.Status.MoneyShop_Start:
			// Offline, or in the macOS editor, a fixed table is used. If online initialization is
			// still enabled, the flow then fetches the payment list, which replaces this table;
			// otherwise the shop is ready at once.
			if (!NxWWW.OnlineInitializeEnabled || Application.platform == RuntimePlatform.OSXEditor) {					// オフライン or Editor
				moneyInfo = new NxShopBase.MoneyInfo[]{new NxShopBase.MoneyInfo("item001", 1,  "¥100",  false),
					 								   new NxShopBase.MoneyInfo("item002", 6,  "¥500",  false),
													   new NxShopBase.MoneyInfo("item003", 12, "¥1000", false),
													   new NxShopBase.MoneyInfo("item004", 25, "¥2000", false),
													   new NxShopBase.MoneyInfo("item005", 45, "¥3500", false),
													   new NxShopBase.MoneyInfo("item006", 60, "¥5000", false)
				};
				if (NxWWW.OnlineInitializeEnabled) {
					shopBase.status = NxShopBase.Status.MoneyShop_GetPaymentList;
				} else {
					shopBase.CloseAllDialogs();
					shopBase.status = NxShopBase.Status.MoneyShop_Ready;
				}
				shopBase.MoneyShop_UpdateInfo(moneyInfo);
			} else {
				if (NxWWW.OnlineInitializeEnabled) {
					// On a device, a missing ticket is fetched first, and API login follows it.
					// With a ticket already held, API login is skipped and the flow goes straight
					// to game-server login.
					if (NxWWW.secureTicket == null || NxWWW.secureTicket == string.Empty) {
						shopBase.status = NxShopBase.Status.MoneyShop_GetSecureTicket;
					} else {
						shopBase.status = NxShopBase.Status.MoneyShop_GSLogin;
					}
				} else {
					shopBase.status = NxShopBase.Status.MoneyShop_GSLogin;
				}
			}
			break;
		case NxShopBase.Status.MoneyShop_GetSecureTicket:
			// Only phones request a ticket. Other platforms get a fixed table with some Sale flags
			// set and go straight to Ready.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ) {
				// When the network is unreachable the status is left unchanged, so the check
				// repeats on the next frame.
				if (isNetworkReachable(NxShopBase.Status.MoneyShop_ExitShop)) {
					shopBase.ProgressDialog_Open("NowCommunications");
					// The status is set before the request, so a callback that fires during the
					// call is not overwritten.
					shopBase.status = NxShopBase.Status.MoneyShop_GettingSecureTicket;
					nxOnline.GetSecureTicket(nickname);
				}
			} else {							// シミュレータ用のメタデータ
				moneyInfo = new NxShopBase.MoneyInfo[]{new NxShopBase.MoneyInfo("item001", 1,  "¥100",  false),
					 								   new NxShopBase.MoneyInfo("item002", 6,  "¥500",  true),
													   new NxShopBase.MoneyInfo("item003", 12, "¥1000", false),
													   new NxShopBase.MoneyInfo("item004", 25, "¥2000", true),
													   new NxShopBase.MoneyInfo("item005", 35, "¥3500", false),
													   new NxShopBase.MoneyInfo("item005", 60, "¥5000", false)
				};
				shopBase.MoneyShop_UpdateInfo(moneyInfo);
				shopBase.CloseAllDialogs();
				shopBase.status = NxShopBase.Status.MoneyShop_Ready;
			}
			break;
		case NxShopBase.Status.MoneyShop_GettingSecureTicket:
			break;

		case NxShopBase.Status.MoneyShop_APILogin:
			if (isNetworkReachable(NxShopBase.Status.MoneyShop_ExitShop)) {
				StartCoroutine(DoAPILogin());
			}		
			break;
		case NxShopBase.Status.MoneyShop_APILoggingIn:
			break;

		case NxShopBase.Status.MoneyShop_GSLogin:
			// A session id from an earlier login lets the flow skip the game-server login.
			if (NxWWW.sessionId == null || NxWWW.sessionId == string.Empty) {
				if (isNetworkReachable(NxShopBase.Status.MoneyShop_ExitShop)) {
					StartCoroutine(DoGSLogin());
				}		
			} else {
				shopBase.status = NxShopBase.Status.MoneyShop_GetPaymentList;
			}
			break;
		case NxShopBase.Status.MoneyShop_GSLoggingIn:
			break;

		case NxShopBase.Status.MoneyShop_GetPaymentList:
			if (isNetworkReachable(NxShopBase.Status.MoneyShop_ExitShop)) {
				StartCoroutine(DoGetPaymentList());
			}
			break;
		case NxShopBase.Status.MoneyShop_GettingPaymentList:
			break;

		case NxShopBase.Status.MoneyShop_DisplayProductList:
			// When the store reports no billing support, the shop shows an error and exits instead
			// of listing products.
			if (!NxPayment.billingSupportedResponse) {
				OpenErrorDialog("Error_ShopNotSupported", NxShopBase.Status.MoneyShop_ExitShop, NxShopBase.Status.MoneyShop_ExitShop);
				break;
			}
			string[] productIdentifiers;
			productIdentifiers = new string[paymentList.Count];
			int cnt;
			cnt = 0;
			
			Debug.Log("paymentList.count=" + paymentList.Count);
			moneyInfo = new NxShopBase.MoneyInfo[paymentList.Count];
			foreach(object item in paymentList) {
				Dictionary<string,object> payment = item as Dictionary<string,object>;
				Debug.Log(cnt + ": " + payment["title"]);
				string productIdTmp = payment["product_id"] as string;
				string productId;
				// Ids are normalized to carry the prefix. With a prefix "P.", "item001" becomes
				// "P.item001", while "P.item001" stays unchanged.
				if (productIdTmp.StartsWith(productIdPrefix)) {
					productId = productIdTmp;
				} else {
					productId = productIdPrefix + productIdTmp;
				}
				moneyInfo[cnt].ProductId = productId;
				// bulk_quantity must be a decimal integer string, or int.Parse throws.
				// accessPaymentList stores an empty string when the key is absent.
				moneyInfo[cnt].Number    = int.Parse(payment["bulk_quantity"] as string);
				moneyInfo[cnt].Price     = payment["price"] as string;
				productIdentifiers[cnt] = productId; 
				string disc = (payment["description"]) as string;
				disc = disc.ToLower();
				Debug.Log("  " + productId + " : " + disc);
				// The check ignores case, so a description "Big SALE" marks the entry as on sale.
				moneyInfo[cnt].Sale      = disc.Contains("sale");
				cnt++;
			}
			cnt = 0;
			foreach(string productIdentifier in productIdentifiers) {
				Debug.Log("productIdentifiers=" + cnt + ":" + productIdentifier);
				cnt++;
			}
			// On devices, the store is asked for localized prices, and the status waits until
			// inventoryCheckSuccess or inventoryCheckFail. Elsewhere, server prices are shown
			// directly.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
				nxOnline.InventoryCheck(productIdentifiers);
				shopBase.status = NxShopBase.Status.MoneyShop_GettingSKProductRequest;
			} else {
				shopBase.MoneyShop_UpdateInfo(moneyInfo);
				shopBase.status = NxShopBase.Status.MoneyShop_GetUserInfo;
			}
			break;
		case NxShopBase.Status.MoneyShop_GettingSKProductRequest:
			break;

		case NxShopBase.Status.MoneyShop_GetUserInfo:
		case NxShopBase.Status.MoneyShop_GetUserInfo_Purchased:
			// Both statuses share this request; only the non-purchase one clears the purchase
			// guard here. DoGetUserInfo uses the status to choose how it finishes.
			if (shopBase.status == NxShopBase.Status.MoneyShop_GetUserInfo) {
				nowPurchasing = false;
			}
			if (isNetworkReachable(NxShopBase.Status.MoneyShop_ExitShop)) {
				StartCoroutine(DoGetUserInfo());
			}
			
			break;
		case NxShopBase.Status.MoneyShop_Ready:
			break;
			
		case NxShopBase.Status.MoneyShop_SendReceipt:
			// The current status is the back target, so dismissing a network error returns here
			// and the receipt upload is retried.
			if (isNetworkReachable(shopBase.status)) {
				StartCoroutine(DoSendReceipt());
			}
			break;
		case NxShopBase.Status.MoneyShop_SendingReceipt:
			break;
		case NxShopBase.Status.MoneyShop_ExitShop:		// アニメーション終了後のステータス
			break;
		}
	}
	
	void OnEnable() {
		Debug.Log(gameObject.name + ": OnEnable");
		// The events are static, so they are removed in OnDisable; otherwise a disabled or
		// destroyed shop would still receive store callbacks.
		NxOnline.getSecureTicketEvent += gotSecureTicket;
		NxOnline.inventoryCheckSuccessEvent += inventoryCheckSuccess;	// プロダクト情報を取ったときのイベント
		NxOnline.inventoryCheckFailEvent += inventoryCheckFail;
		NxOnline.purchaseSuccessEvent += purchaseSuccess;
		NxOnline.purchaseFailEvent += purchaseFail;
	}
	
	void OnDisable() {
		Debug.Log(gameObject.name + ": OnDisable");
		NxOnline.getSecureTicketEvent -= gotSecureTicket;	
		NxOnline.inventoryCheckSuccessEvent -= inventoryCheckSuccess;
		NxOnline.inventoryCheckFailEvent -= inventoryCheckFail;
		NxOnline.purchaseSuccessEvent -= purchaseSuccess;
		NxOnline.purchaseFailEvent -= purchaseFail;
	}

	void gotSecureTicket(string st, string error) {
		Debug.Log("@@@ GemShop: gotSecureTicket: " + (st != null) + " / " + error);
		StartCoroutine(_gotSecureTicket(st, error));
	}
	IEnumerator _gotSecureTicket(string st, string error) {
		// A non-null ticket is stored globally in NxWWW, and API login comes next. Otherwise the
		// error text is mapped to a message key, and the shop exits after the dialog.
		if (st != null) {
			NxWWW.secureTicket = st;
			shopBase.status = NxShopBase.Status.MoneyShop_APILogin;
		} else {
			string msg = error;
			msg = NxWWW.GetErrorCode(error);
			OpenErrorDialog(msg, NxShopBase.Status.MoneyShop_ExitShop, NxShopBase.Status.MoneyShop_ExitShop);
		}
		yield break;
	}
	IEnumerator DoAPILogin() {
		WWW www = nxAPIServer.Login();
		// The status moves past APILogin before the yield, so Update does not start a second login
		// while this request is pending.
		shopBase.status = NxShopBase.Status.MoneyShop_APILoggingIn;
		
		yield return www;
		Debug.Log("@@@API login@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
		Debug.Log("www.error=" + www.error);
		Debug.Log("www.text=" + www.text);
		if (www.error == null) {
			// The flow moves on to game-server login even if the response has no userid key.
			shopBase.status = NxShopBase.Status.MoneyShop_GSLogin;
			string result = www.text;
			Dictionary<string, object> dict = result.dictionaryFromJson();
			foreach(KeyValuePair<string, object> kvp in dict)
			{
				Debug.Log ("    " + kvp.Key + " : " + kvp.Value);
				if (kvp.Key == "userid") {
					userId = kvp.Value as string;
				}
			}
		} else {
			string errorCode = "Error_Unknown";
			// The first three characters of the error are read as the HTTP status code. For
			// example, "403 Forbidden" gives Error_Forbidden; other text goes through
			// NxWWW.GetErrorCode.
			switch(www.error.Substring(0,3)) {
			case "401": errorCode = "Error_Unauthorized"; break;
			case "403": errorCode = "Error_Forbidden"; break;
			case "500": errorCode = "Error_InternalServerError"; break;
			default: errorCode = NxWWW.GetErrorCode(www.error); break;
			}
			OpenErrorDialog(errorCode, NxShopBase.Status.MoneyShop_ExitShop, NxShopBase.Status.MoneyShop_ExitShop);
		}
	}
	
	IEnumerator DoGSLogin() {
		WWW www = norvaNoServer.Login();
		shopBase.status = NxShopBase.Status.MoneyShop_GSLoggingIn;
		

		yield return www;
		Debug.Log("@@@GameServer login@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
		Debug.Log("www.error=" + www.error);
		Debug.Log("www.text=" + www.text);
		if (www.error == null) {
			shopBase.status = NxShopBase.Status.MoneyShop_GetPaymentList;
			// The game-server response is RJ256-encrypted with the shared key and IV, and must be
			// decrypted before JSON parsing.
			string result = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text);
			Dictionary<string, object> dict = result.dictionaryFromJson();
			foreach(KeyValuePair<string, object> kvp in dict)
			{
				Debug.Log ("    " + kvp.Key + " : " + kvp.Value);
				if (kvp.Key == "session") {
					// The stored session makes later visits skip this login.
					NxWWW.sessionId = kvp.Value as string;
				}
			}
		} else {
			string errorCode = "Error_Unknown";
			switch(www.error.Substring(0,3)) {
			case "401": errorCode = "Error_Unauthorized"; break;
			case "403": errorCode = "Error_Forbidden"; break;
			case "500": errorCode = "Error_InternalServerError"; break;
			default: errorCode = NxWWW.GetErrorCode(www.error); break;
			}
			OpenErrorDialog(errorCode, NxShopBase.Status.MoneyShop_ExitShop, NxShopBase.Status.MoneyShop_ExitShop);
		}
	}

	/// <summary>
	/// Walks the parsed list recursively. Arrays and the "entry" key recurse one level deeper. Each
	/// object collects its five fields, and only an object with a non-empty title becomes a
	/// paymentList entry, with missing fields left empty. For example, in
	/// {"entry":[{"title":"A",...}]} the root object adds nothing, while the object inside the
	/// array adds one entry. Nesting deeper than ten levels makes the indent Substring throw.
	/// </summary>
	void accessPaymentList(JSONObject obj, int level) {
		Debug.Log(level + ": " + obj.type);
		string title = string.Empty;
		string price = string.Empty;
		string productId = string.Empty;
		string desc = string.Empty;
		string bulkQ = string.Empty;

		switch (obj.type) {
		case JSONObject.Type.OBJECT:
			for (int i = 0; i < obj.list.Count; i++) {
				string key = (string)obj.keys[i];
				JSONObject j = (JSONObject)obj.list[i];
				string pp = "==========".Substring(0, level);
				Debug.Log (pp + level + ": " + key + "=" + j.ToString());
				switch(key) {
				case "entry":
					accessPaymentList(j, level + 1);
					break;
				case "totalResult":
					Debug.Log("totalResult=" + (int)j.n);
					break;
				case "title":
					title = j.str;
					break;
				case "price":
					price = j.str;
					break;
				case "product_id":
					productId = j.str;
					break;
				case "description":
					desc = j.str;
					break;
				case "bulk_quantity":
					bulkQ = j.str;
					break;
				}
			}
			if (title != string.Empty) {
				Dictionary<string, object> list = new Dictionary<string, object>();
				list.Add("title", title);
				list.Add ("price", price);
				list.Add("product_id", productId);
				list.Add("description", desc);
				list.Add("bulk_quantity", bulkQ);
				paymentList.Add(list);
			}
			break;
		case JSONObject.Type.ARRAY:
			foreach (JSONObject j in obj.list) {
				accessPaymentList(j, level + 1);
			}
			break;
		}
	}
	
	IEnumerator DoGetPaymentList() {
		shopBase.ProgressDialog_Open("NowCommunications");
		WWW www = nxAPIServer.PaymentList();
		// From here until the response, Update sees GettingPaymentList and starts no second fetch.
		shopBase.status = NxShopBase.Status.MoneyShop_GettingPaymentList;

		yield return www;
		Debug.Log("@@@list@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
		Debug.Log("www.error=" + www.error);
		Debug.Log("www.text=" + www.text);
		if (www.error == null) {
			// paymentList is rebuilt without a yield after this assignment, so Update never sees
			// DisplayProductList with a half-filled list.
			shopBase.status = NxShopBase.Status.MoneyShop_DisplayProductList;
			JSONObject json = new JSONObject(www.text);
			paymentList = new List<object>();
			accessPaymentList(json, 0);
		} else {
			string errorCode = "Error_Unknown";
			switch(www.error.Substring(0,3)) {
			case "403": errorCode = "Error_Forbidden"; break;
			case "500": errorCode = "Error_InternalServerError"; break;
			default: errorCode = NxWWW.GetErrorCode(www.error); break;
			}
			OpenErrorDialog(errorCode, NxShopBase.Status.MoneyShop_ExitShop, NxShopBase.Status.MoneyShop_ExitShop);
			nowPurchasing = false;
		}
	}
	/// <summary>
	/// Replaces the price on every entry with a matching id; ids not in moneyInfo are ignored.
	/// </summary>
	private void setPrice(string productId, string price) {
		for (int cnt = 0; cnt < moneyInfo.Length; cnt++) {
			if (productId == moneyInfo[cnt].ProductId) {
				moneyInfo[cnt].Price = price;
			}
		}
	}
	/// <summary>
	/// Store prices override the server's price strings before the list is shown; the balance is
	/// then fetched.
	/// </summary>
	private void inventoryCheckSuccess(NxSKUInfo[] skus) {
		Debug.Log("inventoryCheckSuccess. total products received: " + skus.Length);
		
		foreach(NxSKUInfo skuInfo in skus) {
			Debug.Log(skuInfo.productId + " : " + skuInfo.price);
			setPrice(skuInfo.productId, skuInfo.price);
		}
		shopBase.MoneyShop_UpdateInfo(moneyInfo);
		shopBase.status = NxShopBase.Status.MoneyShop_GetUserInfo;
	}
	private void inventoryCheckFail(string error) {
		Debug.Log("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$ inventoryCheckFail: " + error);
		string errorCode = "Error_InventoryCheckFailed";
		// Both dialog actions lead to Status.Initial rather than to a MoneyShop status.
		OpenErrorDialog(errorCode, NxShopBase.Status.Initial, NxShopBase.Status.Initial);
	}
	IEnumerator DoGetUserInfo() {
		// The Getting status chosen here records whether this fetch follows a purchase, and is
		// checked again after the response.
		if (shopBase.status == NxShopBase.Status.MoneyShop_GetUserInfo) {
			shopBase.status = NxShopBase.Status.MoneyShop_GettingUserInfo;
		} else {
			shopBase.status = NxShopBase.Status.MoneyShop_GettingUserInfo_Purchased;
		}
		WWW www = norvaNoServer.GetMoney();
		yield return www;
		// The guard is cleared once any response arrives, whether it succeeded or failed.
		nowPurchasing = false;
		string result;
		if (www.error == null) {
			// 平文に変換
			result = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, 
			                                   NxOnlineConstants.ivS, 
			                                   www.text);
		} else {
			shopBase.status = NxShopBase.Status.MoneyShop_GetUserInfoFailed;
			string errorCode = NxWWW.GetErrorCode(www.error);
			OpenErrorDialog(errorCode, NxShopBase.Status.MoneyShop_ExitShop, NxShopBase.Status.MoneyShop_ExitShop);
			yield break;
		}
		Debug.Log("@@@UserInfo@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
		Debug.Log("result=" + result);
		// Money and SubMoney come from the decrypted JSON. MoneyShop_DonePurchase runs on every
		// successful fetch, including the first non-purchase one.
		shopBase.Money = norvaNoServer.JsonToMoney(result);
		shopBase.SubMoney = norvaNoServer.JsonToSubmoney(result);
		shopBase.MoneyShop_DonePurchase(lastProductId);
		// A plain fetch ends in Ready. A fetch after a purchase shows the thank-you dialog, whose
		// OK leads through NextStatus.
		if (shopBase.status == NxShopBase.Status.MoneyShop_GettingUserInfo) {
			shopBase.CloseAllDialogs();
			shopBase.status = NxShopBase.Status.MoneyShop_Ready;
		} else {
			shopBase.status = NxShopBase.Status.MoneyShop_DonePurchase;
			shopBase.ConfirmationDialog_Open("Shop_ThankyouForPurchase");
		}
	}
	public void Purchase(string productID){
		if (NxWWW.OnlineInitializeEnabled) {
			// A second tap while a purchase is running is ignored.
			if (nowPurchasing) {		// すでに購入処理中だったら何もしない
				Debug.Log("Purchasing process ongoing, so returned");
				return;
			}
			nowPurchasing = true;
			lastProductId = productID;
			// ネットワークの状態を確認する
			if (!nxOnline.IsNetworkReachable()) {
				OpenErrorDialog("Error_NetworkConnection", NxShopBase.Status.MoneyShop_ExitShop, NxShopBase.Status.MoneyShop_ExitShop);
				nowPurchasing = false;
				return;
			}

			// Analytics
			if (GoogleAnalytics.instance) {
				// The screen name uses the last character of the product id, so "item003" gives
				// "PurchaseItem3".
				string num = productID.Substring(productID.Length-1, 1);
				string name = "/Shop/CrystalShop/PurchaseItem" + num;
				GoogleAnalytics.instance.LogScreen(name);
				Debug.Log ("@@@@@@@ Analytics" + name);
			}

			// On devices the native store takes over, and the status stays Purchasing until
			// purchaseSuccess or purchaseFail fires.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
				Debug.Log("@@@ NxMoneyShop: Purchase: productID=" + productID);
				nxOnline.Purchase(productID);
				shopBase.status = NxShopBase.Status.MoneyShop_Purchasing;
			} else {
				Debug.Log("@@@ OnPurchaseButtonClick: productID=" + productID);
				StartCoroutine(DoPurchaseOnEditor(productID));
			}
		} else {	// ローカルinitializeの場合はOKダイアログをだして終了
			// When online initialization is off, only a message is shown, and the status does not
			// change.
			if (shopBase.Money >= 0) {
				shopBase.ConfirmationDialog_Open("Buying Gold coin");
			} else {
				shopBase.ConfirmationDialog_Open("お金がないあるよ。");
			}
		}		
	}
	/// <summary>
	/// Off-device purchase path. It looks up the quantity for the id (0 if not found), retries once
	/// a second until the network is reachable, and calls AddMoney, reading its otp from the
	/// decrypted reply. It then sends the still-encrypted AddMoney reply with the quantity to
	/// AddMoneyEnd and finishes by refreshing the balance as a purchase.
	/// </summary>
	IEnumerator DoPurchaseOnEditor(string productID) {
		Debug.Log("DoPurchaseOnEditor(): productID=" + productID);
		int num = 0;
		foreach(NxShopBase.MoneyInfo inf in moneyInfo) {
			Debug.Log(":::" + inf.ProductId + ": " + inf.Number + ": " + inf.Price + ": " + inf.Sale);
			if (inf.ProductId == productID) {
				num = inf.Number;
			}
		}
		Debug.Log("  --> num=" + num);
		shopBase.status = NxShopBase.Status.MoneyShop_Purchasing;
		while(!isNetworkReachable(NxShopBase.Status.MoneyShop_Ready)) {
			yield return new WaitForSeconds(1.0f);
		}
		WWW www = NorvaNoServer.AddMoney();
		yield return www;
		string encryptedResult = www.text;
		string json = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, 
		                                   NxOnlineConstants.ivS, 
		                                   www.text);
		Debug.Log("DoPurchase(): www.text=" + json);
		Debug.Log("DoPurchaseOnEditor() : www.text=" + www.text);
		Debug.Log("www.error=" + www.error);
		string otp = NorvaNoServer.GetKeyFromJson(json, "otp");
		Debug.Log("otp received=" + (otp != null));

		// AddMoneyEndコール
		www = NorvaNoServer.AddMoneyEnd (num, encryptedResult, "MoneyShop_Mac");
		
		yield return www;
		
		json = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, 
		                                 NxOnlineConstants.ivS, 
		                                 www.text);	
		Debug.Log ("AddMoneyEnd(): " + json);
		shopBase.status = NxShopBase.Status.MoneyShop_GetUserInfo_Purchased;
	}
	private void purchaseSuccess(string receipt) {
		Debug.Log("@@@ purchaseSuccess: receipt received=" + (receipt != null));
		transactionReceipt = receipt;
		// Update uploads the receipt on the next frame.
		shopBase.status = NxShopBase.Status.MoneyShop_SendReceipt;
	}
	IEnumerator DoSendReceipt() {
		WWW www = nxOnline.SendReceipt(transactionReceipt);
		shopBase.status = NxShopBase.Status.MoneyShop_SendingReceipt;
		
		yield return www;
		Debug.Log("@@@charge@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
		Debug.Log("www.error=" + www.error);
		Debug.Log("www.text=" + www.text);
		if (www.error == null) {
			// A successful upload triggers a balance refresh that ends with the thank-you dialog.
			shopBase.status = NxShopBase.Status.MoneyShop_GetUserInfo_Purchased;
			
			// Analytics
			if (GoogleAnalytics.instance) {
				string num = lastProductId.Substring(lastProductId.Length-1, 1);
				string name = "/Shop/CrystalShop/DonePurchaseItem" + num;
				GoogleAnalytics.instance.LogScreen(name);
				Debug.Log ("@@@@@@@ Analytics" + name);
			}
		} else {
			string errorCode = "Error_Unknown";
			switch(www.error.Substring(0,3)) {
			case "403": errorCode = "Error_Forbidden"; break;
			case "500": errorCode = "Error_InternalServerError"; break;
			default: errorCode = NxWWW.GetErrorCode(www.error); break;
			}
			shopBase.status = NxShopBase.Status.MoneyShop_ErrorDialog;
			OpenErrorDialog(errorCode, NxShopBase.Status.MoneyShop_ExitShop, NxShopBase.Status.MoneyShop_ExitShop);
		}
	}
	private void purchaseFail(string error) {
		Debug.Log("@@@ purchaseFail: " + error);
		string errorCode = "Error_PurchaseFailed";
		// OpenErrorDialog replaces this status at once; the balance is fetched only after the
		// dialog is dismissed, since both actions lead to GetUserInfo.
		shopBase.status = NxShopBase.Status.MoneyShop_GetUserInfo;
		nowPurchasing = false;
		OpenErrorDialog(errorCode, NxShopBase.Status.MoneyShop_GetUserInfo, NxShopBase.Status.MoneyShop_GetUserInfo);
	}
	public WWW PurchaseRings(int gemQuantity, int ringQuantity)		// リングの購入（ダイヤを消費する）
	{
		// The item name includes the ring count, so 5 rings gives "Rings5".
		return nxAPIServer.Purchase ("000", "Rings" + ringQuantity.ToString(), gemQuantity, 1, string.Empty);
	}
	public WWW ConsumeGems(string purchaseId)		// ダイヤの消費（チャージに失敗したときに返却処理をする）
	{
		return nxAPIServer.ConsumeCoin(purchaseId);
	}
	public WWW AddCoin(int addCoin)		// 換金ダイヤを獲得（ゲームクリア時）
	{
		return nxAPIServer.AddCoin (addCoin);
	}
	
	/// <summary>
	/// Only one pair of targets is kept, so a later call replaces an earlier one.
	/// </summary>
	public void OpenErrorDialog(string msg, NxShopBase.Status _nextStatus, NxShopBase.Status _backStatus) {
		nextStatus = _nextStatus;
		backStatus = _backStatus;
		shopBase.status = NxShopBase.Status.MoneyShop_ErrorDialog;
		shopBase.ConfirmationDialog_Open(msg);
	}
	public void NextStatus() {
		switch (shopBase.status) {
		// OK on the thank-you dialog fetches the balance again, which clears the purchase guard
		// and ends in Ready.
		case NxShopBase.Status.MoneyShop_DonePurchase:
			shopBase.CloseAllDialogs();
			shopBase.status = NxShopBase.Status.MoneyShop_GetUserInfo;
			break;
		default:
			shopBase.CloseAllDialogs();
			shopBase.status = nextStatus;
			break;
		}
	}
	public void BackStatus() {
		switch (shopBase.status) {
		case NxShopBase.Status.MoneyShop_DonePurchase:
			// Back on the thank-you dialog acts like OK.
			NextStatus();
			break;
		default:
			shopBase.CloseAllDialogs();
			shopBase.status = backStatus;
			break;
		}
	}

	/// <summary>
	/// Returns whether the network is reachable. When it is not, and no dialog is open, an error
	/// dialog is shown and then suppressed for ConfirmDelayCount further calls. The countdown runs
	/// only while no dialog is open, and a reachable check resets it.
	/// </summary>
	private bool isNetworkReachable(NxShopBase.Status back) {
		if (nxOnline.IsNetworkReachable() == true) {
			delayCount = 0;
			return true;
		} else {
			if (!shopBase.ConfirmationDialog_IsOpen()) {
				if (delayCount <= 0) {
					// The current status is the OK target, so confirming retries the step that
					// needed the network; back goes to the caller's choice.
					OpenErrorDialog("Error_NetworkConnection", shopBase.status, back);
					delayCount = NxOnlineConstants.ConfirmDelayCount;
				} else {
					delayCount--;
				}
			}
			return false;
		}
	}
	
	public void Open() {
		Debug.Log("NxMoneyShop: Open()");
		// Update opens the shop dialog on the next frame and then starts the flow.
		shopBase.status = NxShopBase.Status.MoneyShop_Initial;
	}
}
