/*
 * Front component the game talks to for online features. It requires NorvaNoServer, NxPayment and
 * NxAPIServer on the same object, caches them in Awake, and passes calls through to them. Results
 * from NxPayment and NxAPIServer arrive on their static events, which NxOnline re-raises on its
 * own static events with the same arguments, so listeners subscribe only here. Awake overwrites
 * the static instance, so the last object to wake wins.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Prime31;

[RequireComponent( typeof( NorvaNoServer ) )]
[RequireComponent( typeof( NxPayment ) )]
[RequireComponent( typeof( NxAPIServer ) )]
public class NxOnline : MonoBehaviour
{
	public static NxOnline instance;

	public static event Action<string, string> getSecureTicketEvent;		// secureTicket

	public static event Action<NxSKUInfo[]> inventoryCheckSuccessEvent;		// skus
	public static event Action<string> inventoryCheckFailEvent;				// error

	public static event Action<string> purchaseSuccessEvent;				// receipt
	public static event Action<string> purchaseFailEvent;					// error

	private NxPayment payment;
	private NxAPIServer apiServer;
	private NorvaNoServer gameServer;

	public bool NetworkReachableDebug = true;


	void Awake()
	{
		instance = this;
		payment = GetComponent<NxPayment>();
		apiServer = GetComponent<NxAPIServer>();
		gameServer = GetComponent<NorvaNoServer>();
	}


	// Use this for initialization
	void Start()
	{
		// Subscribing in Start rather than Awake means events raised by the components before this
		// Start runs are not forwarded.
		NxPayment.inventoryCheckSuccessEvent += inventoryCheckSuccess;
		NxPayment.inventoryCheckFailEvent += inventoryFailedEvent;
		NxPayment.purchaseSuccessEvent += purchaseSuccess;
		NxPayment.purchaseFailEvent += purchaseFail;
		NxAPIServer.getSecureTicketEvent += gotSecureTicket;
	}

	void OnDestroy()
	{
		// The source events are static, so without removing the handlers here they would keep
		// calling into a destroyed component.
		NxPayment.inventoryCheckSuccessEvent -= inventoryCheckSuccess;
		NxPayment.inventoryCheckFailEvent -= inventoryFailedEvent;
		NxPayment.purchaseSuccessEvent -= purchaseSuccess;
		NxPayment.purchaseFailEvent -= purchaseFail;
		NxAPIServer.getSecureTicketEvent -= gotSecureTicket;
	}

	void Update()
	{
	}

	public void GetSecureTicket(string nickname)
	{
		apiServer.GetSecureTicket(nickname);
	}

	private void gotSecureTicket(string secureTicket, string error)
	{
		Debug.Log("NxOnline: gotSecureTicket: " + secureTicket + " / " + error);
		getSecureTicketEvent.fire(secureTicket, error);
	}

	public bool UserIdPassExists()
	{
		return apiServer.UserIdPassExist();
	}

	public void ClearUserInfo()
	{
		apiServer.ClearUserInfo();
	}


	public void InventoryCheck( string[] productIdList, bool consumable ) {
		payment.InventoryCheck( productIdList, consumable );
	}

	/// <summary>
	/// Shorthand that treats the products as consumable, the same default as the one-argument
	/// Purchase.
	/// </summary>
	public void InventoryCheck( string[] productIdList ) {
		payment.InventoryCheck( productIdList, true );
	}

	public List<GooglePurchase> GetGooglePurchasesList() {
		return payment.GetGooglePurchasesList();
	}

	private void inventoryCheckSuccess( NxSKUInfo[] skus ) {
		inventoryCheckSuccessEvent.fire( skus );
	}

	private void inventoryFailedEvent( string error){
		inventoryCheckFailEvent.fire(error);
	}

	public void Purchase(string productId)
	{
		payment.Purchase(productId, true);
	}

	public void Purchase(string productId, bool consumable)
	{
		payment.Purchase(productId, consumable);
	}

	private void purchaseSuccess( string receipt) {
		purchaseSuccessEvent.fire( receipt );
	}

	private void purchaseFail( string error ) {
		purchaseFailEvent.fire( error );
	}

	public WWW SendReceipt(string receipt)
	{
		return payment.SendReceipt(receipt);
	}

	/// <summary>
	/// iOS asks the native GameClientBinding, Android calls GetAppVersion on the current Unity
	/// activity, and every other platform, such as the editor, gets NxOnlineConstants.dummyVersion,
	/// which defaults to 1.0.
	/// </summary>
	public string GetAppVersion()
	{
		string versionNo;

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			versionNo = GameClientBinding.GetAppVersion();
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			// The using block disposes only the UnityPlayer class handle; the activity object jo
			// is not disposed here.
			using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				AndroidJavaObject jo = up.GetStatic<AndroidJavaObject>("currentActivity");
				versionNo = jo.Call<string>("GetAppVersion");
			}
		}
		else
		{
			versionNo = NxOnlineConstants.dummyVersion;
		}
		
		return versionNo;
	}

	/// <summary>
	/// Any reachability other than NotReachable counts as true, whether carrier data or local
	/// network; this says nothing about whether the game server answers.
	/// </summary>
	public bool IsNetworkReachable()
	{
		if ( Application.internetReachability != NetworkReachability.NotReachable )
		{
			return true;
		}
		return false;
	}
}
