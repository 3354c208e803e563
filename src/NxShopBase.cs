/*
 * Coordinates the in-game shops: one component holds a shared Status value, the player's three
 * balances, and the abstract dialog hooks that a concrete subclass supplies for the UI. The
 * purchase logic lives in sibling components on the same GameObject, fetched in Awake. Those
 * components poll status every frame and advance it as their server requests finish. Opening a
 * shop records which one is active, so the generic NextStatus and BackStatus calls are routed to
 * that shop. doSync refreshes all three balances from the server in a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class NxShopBase : MonoBehaviour {
    /// <summary>
    /// Single state machine shared by every shop component. The two sub shop components react only
    /// to values with their own prefix, though a sub shop's NextStatus can hand over by writing
    /// MoneyShop_Initial.
    /// </summary>
    public enum Status {
        Initial,
        MoneyShop_Initial,
        MoneyShop_Start,
        MoneyShop_GetSecureTicket,
        MoneyShop_GettingSecureTicket,
        MoneyShop_APILogin,
        MoneyShop_APILoggingIn,
        MoneyShop_GSLogin,
        MoneyShop_GSLoggingIn,
        MoneyShop_GetPaymentList,
        MoneyShop_GettingPaymentList,
        MoneyShop_GetUserInfo,
        MoneyShop_GettingUserInfo,
        MoneyShop_GetUserInfoFailed,
        MoneyShop_Ready,
        MoneyShop_ProductList,
        MoneyShop_DisplayProductList,
        MoneyShop_GettingSKProductRequest,
        MoneyShop_Purchasing,
        MoneyShop_SendReceipt,
        MoneyShop_SendingReceipt,
        MoneyShop_ProductRequestFailed,
        MoneyShop_PurchaseFailed,
        MoneyShop_GetUserInfo_Purchased,
        MoneyShop_GettingUserInfo_Purchased,
        MoneyShop_ErrorNetworkConnection,
        MoneyShop_ErrorDialog,
        MoneyShop_ExitShop,
        MoneyShop_DonePurchase,
        MoneyShop_ErrorShopNotSupported,
        SubMoneyShop_Initial,
        SubMoneyShop_GetInfo,
        SubMoneyShop_GettingInfo,
        SubMoneyShop_Ready,
        SubMoneyShop_Purchasing,
        SubMoneyShop_Purchasing_ErrorMsg,
        SubMoneyShop_Purchasing_NotEnoughMoney,
        SubMoneyShop2_Initial,
        SubMoneyShop2_GetInfo,
        SubMoneyShop2_GettingInfo,
        SubMoneyShop2_Ready,
        SubMoneyShop2_Purchasing,
        SubMoneyShop2_Purchasing_ErrorMsg,
        SubMoneyShop2_Purchasing_NotEnoughMoney
    };
    /// <summary>
    /// Price is kept as a string here, whereas the sub shop entries carry an integer price.
    /// </summary>
    public struct MoneyInfo {
        public MoneyInfo(string productId, int number, string price, bool sale) {
            ProductId = productId;
            Number = number;
            Price = price;
            Sale = sale;
        }
        public string ProductId;
        public int Number;
        public string Price;
        public bool Sale;
    };

    /// <summary>
    /// Filled by NxSubMoneyShop from the server's entries: Number comes from the submoney field and
    /// Price from the money field, so Price is what the exchange costs in Money.
    /// </summary>
    public struct SubMoneyInfo {
        public string MoneyId;
        public int Number;
        public int Price;
        public bool Sale;
    }

    public struct SubMoney2Info {
        public string MoneyId;
        public int Number;
        public int Price;
        public bool Sale;
    }

    /// <summary>
    /// Resolved with GetComponent in Awake, so each shop component must sit on this same GameObject
    /// before the Open methods are called.
    /// </summary>
    protected NxMoneyShop moneyShop;
    protected NxSubMoneyShop subMoneyShop;
    protected NxSubMoneyShop2 subMoneyShop2;
    
    /// <summary>
    /// Remembers which shop was opened last. NextStatus and BackStatus use it to pick the component
    /// that receives the call, and None makes both do nothing.
    /// </summary>
    enum ShopStatus { None, MoneyShop, SubMoneyShop, SubMoneyShop2 };
    ShopStatus shopStatus = ShopStatus.None;

    public abstract void MoneyShop_OpenDialog();
    public abstract void MoneyShop_UpdateInfo(MoneyInfo[] info);
    public abstract void MoneyShop_CloseDialog();
    
    public abstract void SubMoneyShop_OpenDialog();
    public abstract void SubMoneyShop2_OpenDialog();
    public abstract void SubMoneyShop_UpdateInfo(SubMoneyInfo[] info);
    public abstract void SubMoneyShop2_UpdateInfo(SubMoney2Info[] info);
    public abstract void SubMoneyShop_CloseDialog();
    public abstract void SubMoneyShop2_CloseDialog();

    public abstract void ConfirmationDialog_Open(string msg);
    public abstract void ConfirmationDialog_ConfirmButtonClicked();
    public abstract void ConfirmationDialog_CloseButtonClicked();
    public abstract bool ConfirmationDialog_IsOpen();

    public abstract void AgeCheckDialog_Open();
    public abstract void AgeCheckDialog_ConfirmButtonClicked();
    public abstract void AgeCheckDialog_CloseButtonClicked();
    public abstract void AgeCheckDialog_Confirmed();
    public abstract bool AgeCheckDialog_IsAgeCheck();
    
    public abstract void ProgressDialog_Open(string msg);
    public abstract void CloseAllDialogs();
    
    public Status status {
        get;
        set;
    }
    /// <summary>
    /// Only Update writes this, copying status after logging, so it trails status by at most one
    /// frame.
    /// </summary>
    public Status lastStatus {
        get;
        set;
    }

    protected virtual void Awake() {
        moneyShop = GetComponent<NxMoneyShop>();
        subMoneyShop = GetComponent<NxSubMoneyShop>();
        subMoneyShop2 = GetComponent<NxSubMoneyShop2>();

        shopStatus = ShopStatus.None;
    }

    protected virtual void Start() {
    }

    protected virtual void Update() {
        // If status changes more than once within a frame, only the net change since the previous
        // frame is logged.
        if (status != lastStatus) {
            Debug.Log("NxShopBase: " + status + " <-- " + lastStatus);
            lastStatus = status;
        }
    }

    private int _Money;
    public int Money {
        get {
            return _Money;
        }
        set {
            _Money = value;
        }
    }
    private int _SubMoney;
    public int SubMoney {
        get {
            return _SubMoney;
        }
        set {
            _SubMoney = value;
        }
    }
    private int _SubMoney2;
    public int SubMoney2 {
        get {
            return _SubMoney2;
        }
        set {
            _SubMoney2 = value;
        }
    }

    /// <summary>
    /// Requests the balances and waits for the response. It then decrypts the body with the shared
    /// key and IV and parses all three balances from the same text.
    /// </summary>
    IEnumerator doSync() {
        NorvaNoServer gameServer = GetComponent<NorvaNoServer>();
        WWW www = NorvaNoServer.GetUserMoney();
        yield return www;
        string result = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text);
        Debug.Log("DoGetMoney(): www.text=" + result);
        Debug.Log("www.error=" + www.error);
            
        // On a network error the stored balances are left as they were.
        if (www.error == null) {
            Money = gameServer.JsonToMoney(result);
            SubMoney = gameServer.JsonToSubmoney(result);
            SubMoney2 = gameServer.JsonToSubmoney2(result);
        }
    }

    public void SyncMoneySubmoney() {
        StartCoroutine(doSync());
    }

    public void MoneyShop_Open() {
        // Set before Open so that a NextStatus or BackStatus arriving while the shop runs reaches
        // moneyShop.
        shopStatus = ShopStatus.MoneyShop;
        moneyShop.Open();
    }
    public void MoneyShop_PurchaseButtonClicked(string productId) {
        moneyShop.Purchase(productId);
    }
    public virtual void MoneyShop_DonePurchase(string productId) {
    }

    public void SubMoneyShop_Open() {
        shopStatus = ShopStatus.SubMoneyShop;
        subMoneyShop.Open();
    }
    public void SubMoneyShop2_Open() {
        shopStatus = ShopStatus.SubMoneyShop2;
        subMoneyShop2.Open();
    }
    public void SubMoneyShop_PurchaseButtonClicked(string moneyId) {
        Debug.Log("SubMoneyShop_PurchaseButtonClicked(): moneyId=" + moneyId);
        subMoneyShop.Purchase(moneyId);
    }
    public void SubMoneyShop2_PurchaseButtonClicked(string moneyId) {
        Debug.Log("SubMoneyShop2_PurchaseButtonClicked(): moneyId=" + moneyId);
        subMoneyShop2.Purchase(moneyId);
    }
    public virtual void SubMoneyShop_DonePurchase(string moneyId) {
    }
    public virtual void SubMoneyShop2_DonePurchase(string moneyId) {
    }

    // Next
    public void NextStatus() {
        // Forwards the generic advance action to whichever shop was opened last; if no shop has
        // been opened yet, this does nothing.
        switch (shopStatus) {
        case ShopStatus.MoneyShop:
            moneyShop.NextStatus();
            break;
        case ShopStatus.SubMoneyShop:
            subMoneyShop.NextStatus();
            break;
        case ShopStatus.SubMoneyShop2:
            subMoneyShop2.NextStatus();
            break;
        }
    }

    // Back
    public void BackStatus() {
        // Same routing as NextStatus; each shop decides what going back means in its current
        // status.
        switch (shopStatus) {
        case ShopStatus.MoneyShop:
            moneyShop.BackStatus();
            break;
        case ShopStatus.SubMoneyShop:
            subMoneyShop.BackStatus();
            break;
        case ShopStatus.SubMoneyShop2:
            subMoneyShop2.BackStatus();
            break;
        }
    }
}
