/*
 * Wraps the Prime31 GoogleIAB plugin for Google Play billing and turns its callbacks into this
 * component's static events. Start initialises the plugin with NxOnlineConstants.GooglePublicKey
 * and subscribes to GoogleIABManager events. InventoryCheck and Purchase record consumableMode,
 * which decides whether the following callbacks consume products. A successful purchase stores its
 * signature and original JSON. SendReceipt later hands these, with the receipt, to the Android
 * activity and posts the result through NxAPIServer, so SendReceipt is meant to follow
 * purchaseSuccess.
 */
using Prime31;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NxPayment : MonoBehaviour {

	/// <summary>
	/// Set only by the billing callbacks; stays false until billingSupported has run.
	/// </summary>
	public static bool billingSupportedResponse = false;
	public static event Action<NxSKUInfo[]> inventoryCheckSuccessEvent;			// skus
	public static event Action<string> inventoryCheckFailEvent;					// error


	public static event Action<string> purchaseSuccessEvent;				// receipt
	public static event Action<string> purchaseFailEvent;					// error
	
	private List<GooglePurchase> purchasesList;
	/// <summary>
	/// Shared by InventoryCheck and Purchase: whichever ran last decides whether the inventory and
	/// purchase callbacks consume products.
	/// </summary>
	private bool consumableMode;
	/// <summary>
	/// Filled by purchaseSuccess and read by SendReceipt; both stay empty strings until the first
	/// successful purchase.
	/// </summary>
	private string signature = string.Empty;
	private string originalData = string.Empty;
	


	void Start () {
		GoogleIAB.init( NxOnlineConstants.GooglePublicKey );
		
		GoogleIAB.setAutoVerifySignatures(true);
		GoogleIABManager.billingNotSupportedEvent += billingNotSupported;
		GoogleIABManager.billingSupportedEvent += billingSupported;
		GoogleIABManager.queryInventorySucceededEvent += inventoryCheckSuccess;
		GoogleIABManager.queryInventoryFailedEvent += inventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSuccess;
		GoogleIABManager.purchaseFailedEvent += purchaseFail;
	}
	
	void OnDisable() {
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupported;
		GoogleIABManager.billingSupportedEvent -= billingSupported;
		GoogleIABManager.queryInventorySucceededEvent -= inventoryCheckSuccess;
		GoogleIABManager.queryInventoryFailedEvent -= inventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSuccess;
		GoogleIABManager.purchaseFailedEvent -= purchaseFail;
	}

	public void InventoryCheck( string[] productIdList, bool consumable) {
		consumableMode = consumable;
		foreach( string productId in productIdList ) {
			if(Debug.isDebugBuild)
			{
				Debug.Log( "InventoryCheck: " + productId );
			}
		}
		// The result arrives later on inventoryCheckSuccess or inventoryFailedEvent.
		GoogleIAB.queryInventory( productIdList );
	}
	
	private void inventoryCheckSuccess( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) {
		if(Debug.isDebugBuild)
		{
			Debug.Log("@@@@@@@@ inventoryCheckSuccess(): " + skus.Count + "/" + purchases.Count);
		}
		
		// The list is stored as received, before the loop below asks to consume anything, so
		// GetGooglePurchasesList reports what was owned at query time.
		purchasesList = purchases;
		
		// In consumable mode every owned purchase is consumed. For example, two leftover purchases
		// trigger two consumeProduct calls before the SKU event fires.
		if(consumableMode == true){
			for(int it=0; it < purchases.Count;it++)
			{
				ConsumeProduct(purchases[it].productId);
			}			
		}
		
		// Only productId and price are copied from each GoogleSkuInfo, in the order the plugin
		// returned them.
		NxSKUInfo[] infos = new NxSKUInfo[skus.Count];
		int	ct = 0;
		foreach( GoogleSkuInfo info in skus ) {
			infos[ct] = new NxSKUInfo(info.productId, info.price);
			ct++;
		}
		
		inventoryCheckSuccessEvent.fire( infos );
	}

	/// <summary>
	/// Null until the first successful inventory query.
	/// </summary>
	public List<GooglePurchase> GetGooglePurchasesList() {
		return purchasesList;		
	}
	
	private void inventoryFailedEvent( string error){
		inventoryCheckFailEvent.fire(error);
	}
	
	public void Purchase(string productId, bool consumable){
		consumableMode = consumable;
		if(Debug.isDebugBuild)
		{
			Debug.Log("NxPayment.Purchase(): " + productId);
		}
		
		// Consumable purchases pass SystemInfo.deviceUniqueIdentifier as the second argument to
		// purchaseProduct; non-consumables use the one-argument call.
		if( consumable){
			GoogleIAB.purchaseProduct(productId, SystemInfo.deviceUniqueIdentifier);
		} else {
			GoogleIAB.purchaseProduct(productId);
		}
	}
	
	public void purchaseSuccess(GooglePurchase purchase)
	{
		// Purchased maps to 0, Canceled to 1 and Refunded to 2; any other state keeps the initial
		// 0.
		int purchase_state = 0;
		if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.Purchased){
			purchase_state = 0;
		}else if (purchase.purchaseState ==GooglePurchase.GooglePurchaseState.Canceled){
			purchase_state = 1;
		}else if (purchase.purchaseState ==GooglePurchase.GooglePurchaseState.Refunded){
			purchase_state = 2;
		}
		
		// Builds the receipt JSON by concatenation: purchaseTime and purchaseState go in unquoted
		// as numbers, and the other fields as quoted strings.
		string texData = "{\"orderId\":\"" + purchase.orderId + "\",\"packageName\":\""+ purchase.packageName + "\",\"productId\":\""+ purchase.productId + "\",\"purchaseTime\":"+ purchase.purchaseTime+ ",\"purchaseState\":" + purchase_state + ",\"purchaseToken\":\"" + purchase.purchaseToken + "\"}";
		
		signature = purchase.signature;
		originalData = purchase.originalJson;
		if(Debug.isDebugBuild)
		{
			Debug.Log("@@@@@@@Receipt Data" + texData);
			Debug.Log("@@@@@@@Signature" + signature);
			Debug.Log("@@@@@@@OriginalData" + originalData);
		}
		// The event fires before consumeProduct is called, so listeners get the receipt whatever
		// the consume step does.
		purchaseSuccessEvent.fire( texData );
		
		
		if(consumableMode == true){
			//Consume Item
			if(Debug.isDebugBuild)
			{
				Debug.Log("@@@@@ConsumeProduct: " + purchase.productId);
			}
			ConsumeProduct(purchase.productId);
		}
		else
		{
			if(Debug.isDebugBuild)
			{
				Debug.Log("@@@@@Not consumed: " + purchase.productId);
			}
		}
	}
	
	private void ConsumeProduct(string productId)
	{
		// Consume Product
		GoogleIAB.consumeProduct(productId);	
	}
	
	public void purchaseFail(string error)
	{
		if(Debug.isDebugBuild)
		{
			Debug.Log("@@@@@NxPayment:purchaseFail: " + error);
		}
		
		purchaseFailEvent.fire( error );
	}
	
	private void billingSupported() {
		if(Debug.isDebugBuild)
		{
			Debug.Log( "@@@ Billing Supported" );
		}
		
		billingSupportedResponse = true;
	}
	
	private void billingNotSupported( string message ) {
		if(Debug.isDebugBuild)
		{
			Debug.Log( "@@@ Billing not Supported" );
		}
		
		billingSupportedResponse = false;	
	}

	/// <summary>
	/// Calls the activity's EncodeReceipt with the receipt plus the signature and original JSON
	/// kept by the last purchaseSuccess; it relies on the Android player's current activity.
	/// </summary>
	public WWW SendReceipt(string receipt)
	{
		
		string encodedData;
		using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject jo = up.GetStatic<AndroidJavaObject>("currentActivity");
			encodedData = jo.Call<string>("EncodeReceipt", receipt, signature, originalData);			
		}

		if (encodedData != null)
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("@@@@@@@@Encoded Data from Plugin: " + encodedData);
			}
		}
		else 
		{
			if (Debug.isDebugBuild)
			{
				Debug.Log("@@@@@@@@@@@@@ Null Returned");
			}
		}

		// A null encodedData is only logged here; it is still passed on to
		// NxAPIServer.SendReceipt.
		NxAPIServer api = new NxAPIServer();
		WWW result = api.SendReceipt(encodedData);
		
		return result;
	}

	
}
