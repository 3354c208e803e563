/*
 * Runs the second exchange shop, which spends Money on offers fetched from a separate server list,
 * using the same shared status held by NxShopBase. Open sets SubMoneyShop2_Initial; Update opens
 * the dialog and starts one fetch coroutine that parses the offers into an exact-size array for
 * the UI. Purchase checks the offer's price against Money, then runs a two-step exchange whose
 * second step returns all three balances. The error dialogs it raises are resolved by NextStatus
 * and BackStatus.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NxSubMoneyShop2 : MonoBehaviour {
    NxShopBase shopBase;
    string lastMoneyId;
    
    /// <summary>
    /// Null until the first offer list has loaded. DoChange iterates it, so purchases depend on a
    /// finished fetch.
    /// </summary>
    NxShopBase.SubMoney2Info[] subMoney2Info = null;
    /// <summary>
    /// Parse scratch state: up to 20 offers and the count filled so far, both reset at each fetch.
    /// </summary>
    NxShopBase.SubMoney2Info[] tempInfo;
    int infoCount;
    
    // Use this for initialization
    void Awake() {
        shopBase = GetComponent<NxShopBase>();
    }

    void Start() {
    }
    
    // Update is called once per frame
    void Update() {
        // The fetch coroutine switches status to GettingInfo before it yields, so the GetInfo case
        // triggers a single fetch rather than one per frame.
        switch(shopBase.status) {
        case NxShopBase.Status.SubMoneyShop2_Initial:
            shopBase.SubMoneyShop2_OpenDialog();
            shopBase.status = NxShopBase.Status.SubMoneyShop2_GetInfo;
            break;
        case NxShopBase.Status.SubMoneyShop2_GetInfo:
            StartCoroutine(DoGetSubmoney2Info()); 
            break;
        }
    }
    
    /// <summary>
    /// Same walk as in NxSubMoneyShop, but it fills SubMoney2Info. Arrays and entry values are
    /// searched recursively, and each object carrying money_id becomes one offer, appended after
    /// any nested ones. For example, {money_id: 7, money: 30, submoney: 5, sale: 0} gives MoneyId
    /// "7", Price 30, Number 5, Sale false.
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
            if (moneyId != string.Empty) {
                tempInfo[infoCount].MoneyId = moneyId;
                tempInfo[infoCount].Number = submoney;
                tempInfo[infoCount].Price = price;
                // Only a sale value of exactly 1 marks the offer as on sale; 0, 2 or a missing key
                // do not.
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
    
    IEnumerator DoGetSubmoney2Info() {

        shopBase.status = NxShopBase.Status.SubMoneyShop2_GettingInfo;
        shopBase.ProgressDialog_Open("NowCommunications");

        NorvaNoServer gameServer = GetComponent<NorvaNoServer>();
        // Offers come from a different server call than the first exchange shop, but the response
        // is decoded and parsed the same way.
        WWW www = NorvaNoServer.GetMoneyChange2();
        yield return www;
        
        shopBase.CloseAllDialogs();
        
        string json = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text);
        Debug.Log("DoGetSubmoney2Info(): www.text=" + json);
        Debug.Log("www.error=" + www.error);
        
        JSONObject jsonObj = new JSONObject(json);
    
        infoCount = 0;
        tempInfo = new NxShopBase.SubMoney2Info[20];
        accessSubMoneyInfo(jsonObj, 0);
        
        Debug.Log("infoCount=" + infoCount);
        // This trimmed copy is what both the UI and later price lookups in DoChange see.
        subMoney2Info = new NxShopBase.SubMoney2Info[infoCount];
        for (int i = 0; i < infoCount; i++)
            subMoney2Info[i] = tempInfo[i];
        
        shopBase.SubMoneyShop2_UpdateInfo(subMoney2Info);
        
        shopBase.status = NxShopBase.Status.SubMoneyShop2_Ready;
    }

    public void Open() {
        Debug.Log("NxSubMoneyShop2: Open()");
        shopBase.status = NxShopBase.Status.SubMoneyShop2_Initial;
    }
    IEnumerator DoChange(string moneyId) {
        // 表示するサブマネー情報から、指定した shopItemCode の金額を調べ、値段を得る。見つからなかったらエラー。
        int price = -1;
        foreach (NxShopBase.SubMoney2Info i in subMoney2Info) {
            if (i.MoneyId == moneyId) {
                price = i.Price;
                break;
            }
        }
        // -1 marks an id missing from the loaded offers; the error status lets NextStatus reload
        // the list.
        if (price < 0) {
            shopBase.status = NxShopBase.Status.SubMoneyShop2_Purchasing_ErrorMsg;
            shopBase.ConfirmationDialog_Open("Error_InvalidMoneyId");
            yield break;
        }

        // Check money
        if (shopBase.Money < price) {
            // Only Money is checked: Money 30 covers price 30, while Money 29 does not.
            shopBase.status = NxShopBase.Status.SubMoneyShop2_Purchasing_NotEnoughMoney;
            shopBase.ConfirmationDialog_Open("Error_NotEnoughMoney");
            yield break;
        }
        
        // 購入処理
        shopBase.status = NxShopBase.Status.SubMoneyShop2_Purchasing;
        shopBase.ProgressDialog_Open("NowCommunications");
        
        NorvaNoServer gameServer = GetComponent<NorvaNoServer>();
        WWW www = NorvaNoServer.ChangeMoney2(moneyId);
        yield return www;
        
        string json = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text);
        Debug.Log("ChangeMoney(): www.text=" + json);
        Debug.Log("www.error=" + www.error);
        
        // parse purchase_id
        string purchase_id = NorvaNoServer.GetKeyFromJson(json, "purchase_id");
        Debug.Log("purchaseId=" + purchase_id);
        
        // ChangeMoneyEnd
        www = NorvaNoServer.ChangeMoney2End(purchase_id);
        yield return www;

        // Unlike the first exchange shop, success here also refreshes SubMoney2. On an error, all
        // three balances are left unchanged.
        if (www.error == null) {
            if (GoogleAnalytics.instance) {
                // Logs under the same GoldShop path as the first exchange shop, suffixed with the
                // id's last character.
                string screenName = "/Shop/GoldShop/DonePurchaseItem" + moneyId.Substring(moneyId.Length - 1, 1);
                GoogleAnalytics.instance.LogScreen(screenName);
            }
            json = NorvaNoServer.DecryptRJ256(NxOnlineConstants.encryptionKey, NxOnlineConstants.ivS, www.text);
            Debug.Log("ChangeMoney2End(): www.text=" + json);
            shopBase.Money = gameServer.JsonToMoney(json);
            shopBase.SubMoney = gameServer.JsonToSubmoney(json);
            shopBase.SubMoney2 = gameServer.JsonToSubmoney2(json);
        } else {
            Debug.Log("ChangeMoney2End(): www.error=" + www.error);
        }
        
        // The id this change was started with, even if a later purchase has begun meanwhile.
        shopBase.SubMoneyShop2_DonePurchase(moneyId);
        
        // close dialogs and goes to initial status 
        shopBase.CloseAllDialogs();
    }
    
    public void Purchase(string moneyId) {
        lastMoneyId = moneyId;
        StartCoroutine(DoChange (moneyId));
    }

    /// <summary>
    /// An invalid id returns to Initial, which reopens the shop and refetches the offers. Not
    /// enough Money closes this dialog and moves to the money shop's Initial.
    /// </summary>
    public void NextStatus() {
        switch (shopBase.status) {
        case NxShopBase.Status.SubMoneyShop2_Purchasing_ErrorMsg:
            shopBase.CloseAllDialogs();
            shopBase.status = NxShopBase.Status.SubMoneyShop2_Initial;
            break;
        case NxShopBase.Status.SubMoneyShop2_Purchasing_NotEnoughMoney:
            shopBase.CloseAllDialogs();
            shopBase.SubMoneyShop2_CloseDialog();
            shopBase.status = NxShopBase.Status.MoneyShop_Initial;
            break;
        }
    }

    /// <summary>
    /// Back differs from NextStatus only for not enough Money, where the player stays in this shop
    /// at Ready.
    /// </summary>
    public void BackStatus() {
        switch (shopBase.status) {
        case NxShopBase.Status.SubMoneyShop2_Purchasing_NotEnoughMoney:
            shopBase.CloseAllDialogs();
            shopBase.status = NxShopBase.Status.SubMoneyShop2_Ready;
            break;
        default:
            NextStatus();
            break;
        }
    }
}
