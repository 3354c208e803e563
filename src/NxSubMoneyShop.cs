/*
 * Runs the exchange shop that spends Money on SubMoney, driven by the status shared through
 * NxShopBase. Open sets the initial status; Update then opens the dialog and starts a coroutine
 * that downloads, decrypts and parses the offer list for the UI. Purchase looks up the chosen
 * offer's price and checks it against Money. It then makes two server calls: the first returns a
 * purchase id and the second completes the exchange and returns the new balances.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NxSubMoneyShop : MonoBehaviour {
    NxShopBase shopBase;
    string lastMoneyId;
    
    /// <summary>
    /// Offers from the latest fetch, sized to exactly the parsed count. It stays null until the
    /// first fetch finishes, so Purchase must not be called before then.
    /// </summary>
    NxShopBase.SubMoneyInfo[] subMoneyInfo = null;
    NxShopBase.SubMoneyInfo[] tempInfo;
    int infoCount;
    
    // Use this for initialization
    void Awake() {
        shopBase = GetComponent<NxShopBase>();
    }

    void Start() {
    }
    
    // Update is called once per frame
    void Update() {
        // Polled each frame. The GetInfo case starts only one coroutine, because the coroutine
        // sets status to GettingInfo before its first yield, which runs inside StartCoroutine.
        switch(shopBase.status) {
        case NxShopBase.Status.SubMoneyShop_Initial:
            shopBase.SubMoneyShop_OpenDialog();
            shopBase.status = NxShopBase.Status.SubMoneyShop_GetInfo;
            break;
        case NxShopBase.Status.SubMoneyShop_GetInfo:
            StartCoroutine(DoGetSubmoneyInfo()); 
            break;
        }
    }
    
    /// <summary>
    /// Walks the parsed JSON recursively: arrays recurse into every element, and an object recurses
    /// into its entry value and collects money_id, money, submoney and sale from its own keys. An
    /// object that had a money_id is appended to tempInfo after its children, so nested entries
    /// come first. For example, {money_id: 3, money: 100, submoney: 10, sale: 1} stores MoneyId
    /// "3", Price 100, Number 10, Sale true.
    /// </summary>
    void accessSubMoneyInfo(JSONObject obj, int level) {
        string moneyId = string.Empty;
        int price = 0, submoney = 0, sale = 0;
        
        switch (obj.type) {
        case JSONObject.Type.OBJECT:
            for (int i = 0; i < obj.list.Count; i++) {
                string key = (string)obj.keys[i];
                JSONObject j = (JSONObject)obj.list[i];
                string printf = "==========".Substring(0,level);
                switch (key) {
                case "entry":
                    accessSubMoneyInfo(j, level + 1);
                    break;
                case "result":
                    Debug.Log("result=" + j.str);
                    break;
                case "money_id":
                    // The numeric id is truncated to int and turned into text, so 3.0 becomes "3";
                    // DoChange later matches ids by this text.
                    moneyId = ((int)(j.n)).ToString();
                    break;
                case "money":
                    price = ((int)(j.n));
                    break;
                case "submoney":
                    submoney = ((int)(j.n));
                    break;
                case "sale":
                    sale = ((int)(j.n));
                    break;
                }
            }
            // An object without money_id, such as one holding only result and entry, adds nothing.
            if (moneyId != string.Empty) {
                tempInfo[infoCount].MoneyId = moneyId;
                tempInfo[infoCount].Number = submoney;
                tempInfo[infoCount].Price = price;
                tempInfo[infoCount].Sale = sale == 1 ? true : false;
                ++infoCount;
            }
            break;
        case JSONObject.Type.ARRAY:
            foreach (JSONObject j in obj.list) {
                accessSubMoneyInfo(j, level + 1);
            }
            break;
        }
    }
    
    IEnumerator DoGetSubmoneyInfo() {

        shopBase.status = NxShopBase.Status.SubMoneyShop_GettingInfo;
        shopBase.ProgressDialog_Open("NowCommunications");

        NorvaNoServer gameServer = GetComponent<NorvaNoServer>();
        WWW www = gameServer.GetSubmoneyInfo();
        yield return www;
        
        // Dialogs are closed as soon as the response arrives, before it is examined, so the
        // progress dialog also goes away when the request fails.
        shopBase.CloseAllDialogs();
        
        string json = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text);
        Debug.Log("DoGetSubmoneyInfo(): www.text=" + json);
        Debug.Log("www.error=" + www.error);
        
        JSONObject jsonObj = new JSONObject(json);
    
        infoCount = 0;
        // Room for 20 offers; a response with more would index past the end of this array.
        tempInfo = new NxShopBase.SubMoneyInfo[20];
        accessSubMoneyInfo(jsonObj, 0);
        
        Debug.Log("infoCount=" + infoCount);
        // Copies only the filled slots, so the UI gets exactly infoCount entries; a response with
        // no money_id gives an empty array.
        subMoneyInfo = new NxShopBase.SubMoneyInfo[infoCount];
        for (int i = 0; i < infoCount; i++)
            subMoneyInfo[i] = tempInfo[i];
        
        shopBase.SubMoneyShop_UpdateInfo(subMoneyInfo);
        
        shopBase.status = NxShopBase.Status.SubMoneyShop_Ready;
    }

    public void Open() {
        Debug.Log("NxSubMoneyShop: Open()");
        shopBase.status = NxShopBase.Status.SubMoneyShop_Initial;
    }
    IEnumerator DoChange(string moneyId) {
        // 表示するサブマネー情報から、指定した shopItemCode の金額を調べ、値段を得る。見つからなかったらエラー。
        int price = -1;
        foreach (NxShopBase.SubMoneyInfo i in subMoneyInfo) {
            if (i.MoneyId == moneyId) {
                price = i.Price;
                break;
            }
        }
        // Price stays -1 only when no loaded offer has this id; a price of 0 still passes.
        if (price < 0) {
            shopBase.status = NxShopBase.Status.SubMoneyShop_Purchasing_ErrorMsg;
            shopBase.ConfirmationDialog_Open("Error_InvalidMoneyId");
            yield break;
        }

        // Check money
        if (shopBase.Money < price) {
            // The offer is paid in Money. For example, Money 50 against price 100 stops here and
            // waits for the player's choice in NextStatus or BackStatus.
            shopBase.status = NxShopBase.Status.SubMoneyShop_Purchasing_NotEnoughMoney;
            shopBase.ConfirmationDialog_Open("Error_NotEnoughMoney");
            yield break;
        }
        
        // 購入処理
        shopBase.status = NxShopBase.Status.SubMoneyShop_Purchasing;
        shopBase.ProgressDialog_Open("NowCommunications");
        
        NorvaNoServer gameServer = GetComponent<NorvaNoServer>();
        WWW www = NorvaNoServer.ChangeMoney(moneyId);
        yield return www;
        
        string json = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text);
        Debug.Log("ChangeMoney(): www.text=" + json);
        Debug.Log("www.error=" + www.error);
        
        // parse purchase_id
        string purchase_id = NorvaNoServer.GetKeyFromJson(json, "purchase_id");
        Debug.Log("purchaseId=" + purchase_id);
        
        // ChangeMoneyEnd
        www = NorvaNoServer.ChangeMoneyEnd(purchase_id);
        yield return www;

        if (www.error == null) {
            if (GoogleAnalytics.instance) {
                // The screen name ends with the id's last character, so id "12" logs
                // .../DonePurchaseItem2.
                string screenName = "/Shop/GoldShop/DonePurchaseItem" + moneyId.Substring(moneyId.Length - 1, 1);
                GoogleAnalytics.instance.LogScreen(screenName);
            }
            json = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text);
            Debug.Log("ChangeMoneyEnd(): www.text=" + json);
            // Balances are taken from the completion response. On an error they are kept, and the
            // done callback below still runs.
            shopBase.Money = gameServer.JsonToMoney(json);
            shopBase.SubMoney = gameServer.JsonToSubmoney(json);
        } else {
            Debug.Log("ChangeMoneyEnd(): www.error=" + www.error);
        }
        
        // The id this change was started with, even if a later purchase has begun meanwhile.
        shopBase.SubMoneyShop_DonePurchase(moneyId);
        
        // close dialogs and goes to initial status 
        shopBase.CloseAllDialogs();
    }
    
    public void Purchase(string moneyId) {
        lastMoneyId = moneyId;
        StartCoroutine(DoChange (moneyId));
    }

    public void NextStatus() {
        switch (shopBase.status) {
        // Invalid id: dismiss the dialog and restart from Initial, which reopens this shop and
        // fetches the offers again.
        case NxShopBase.Status.SubMoneyShop_Purchasing_ErrorMsg:
            shopBase.CloseAllDialogs();
            shopBase.status = NxShopBase.Status.SubMoneyShop_Initial;
            break;
        // Not enough Money: close this shop and switch to the money shop's initial status.
        case NxShopBase.Status.SubMoneyShop_Purchasing_NotEnoughMoney:
            shopBase.CloseAllDialogs();
            shopBase.SubMoneyShop_CloseDialog();
            shopBase.status = NxShopBase.Status.MoneyShop_Initial;
            break;
        }
    }

    /// <summary>
    /// Going back from not enough Money stays in this shop at Ready; every other status is handled
    /// as NextStatus.
    /// </summary>
    public void BackStatus() {
        switch (shopBase.status) {
        case NxShopBase.Status.SubMoneyShop_Purchasing_NotEnoughMoney:
            shopBase.CloseAllDialogs();
            shopBase.status = NxShopBase.Status.SubMoneyShop_Ready;
            break;
        default:
            NextStatus();
            break;
        }
    }
}
