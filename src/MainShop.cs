/*
 * Runs one shop dialog that ShopController opens with a single Create call, showing the gold,
 * silver, glass, stamina or extension card box shop in the same frame. Each Create method sets the
 * title and held-amount labels from KjUser, creates its body panel under BodyPanel once and reuses
 * it after that. The gold, silver and glass shops also fill five ItemCode slots with ShopItem.Map
 * entries. The NxShopBase overrides are callbacks from the purchase flow: the UpdateInfo ones
 * write store prices, counts and IDs into the slots by index. The DonePurchase and confirmation
 * ones copy the base class's Money, SubMoney and SubMoney2 into KjUser and relabel the held amount
 * by ShopCode, while the communicating panel serves as the progress dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class MainShop : NxShopBase
{
    public GameObject ItemCodePrefabs;

    public GameObject ConfirmPrefabs;

    public GameObject RiyoukiyakuObject;

    public GameObject SikinkessaiObject;

    public UILabel TitleLabel;

    public UILabel HaveTitle;

    public UILabel HaveNum;

    /// <summary>
    /// ShopController sets this before the Create call; RefreshMoney labels by it: 1 and 4 show
    /// money, 2 shows submoney, 3 shows submoney2, and any other code leaves the label as it is.
    /// </summary>
    public int ShopCode;

    /// <summary>
    /// Parent under which the Create methods place the panels they instantiate.
    /// </summary>
    public GameObject BodyPanel;
    public GameObject ShopItemListPanelPrefab;
    public GameObject BuyStaminaShopPanelPrefab;
    public GameObject ExtensionCardShopPanelPrefab;
    /// <summary>
    /// These hold the body panels, each created by its Create method on first use and reused on
    /// later calls. The UpdateInfo overrides read the gold, silver and glass panels, so the
    /// matching Create method must run before store info arrives.
    /// </summary>
    public GameObject GoldshopPanel;
    public GameObject GlassshopPanel;
    public GameObject SilvershopPanel;
    public GameObject StaminashopPanel;
    public GameObject ExtensionCardPanel;

    /// <summary>
    /// Non-null from ConfirmationDialog_Open until the dialog's OK callback clears it, which is
    /// what ConfirmationDialog_IsOpen reports.
    /// </summary>
    private KjConfirmDialog cdiag;

    #region Property Impl

    /// <summary>
    /// Write-only setters that push text straight into the header labels.
    /// </summary>
    public string Title
    {
        set
        {
            this.TitleLabel.text = value;
        }
    }

    public string PossesionTitle
    {
        set
        {
            this.HaveTitle.text = value;
        }
    }

    public string PossesionContent
    {
        set
        {
            this.HaveNum.text = value;
        }
    }

    #endregion

    /// <summary>
    /// Labels read KjUser.User.money; the "#,0" format adds group separators and drops decimals, so
    /// 12345 shows as "12,345" followed by the count name.
    /// </summary>
    public void CreateGoldShop()
    {
        this.Title = Localization.instance.Get("SHOP_CRYSTAL_TITLE");

        this.PossesionTitle = Localization.instance.Get("SHOP_CRYSTAL_POSSESION_TITLE");

        this.PossesionContent = KjUser.User.money.ToString("#,0") + Localization.instance.Get("SHOP_CRYSTAL_COUNTNAME");

        // Instantiated and parented under BodyPanel only on the first call; later calls reuse the
        // same panel.
        if (GoldshopPanel == null) {
            GoldshopPanel = Instantiate(ShopItemListPanelPrefab) as GameObject;
            GoldshopPanel.name = "GoldShop";
            Common.PrefabController.SetParent(GoldshopPanel, BodyPanel);
        }

        // Only this shop shows the Riyoukiyaku and Sikinkessai objects; every other Create method
        // hides them.
        RiyoukiyakuObject.SetActive(true);
        SikinkessaiObject.SetActive(true);

        // Moves the container of the held-amount row; each shop uses its own vertical offset: -100
        // here, -150 for silver and glass, -60 for stamina.
        HaveTitle.transform.parent.gameObject.transform.localPosition = new Vector3(0, -100);

        ShopItemListPanel itemListPanel = GoldshopPanel.GetComponent<ShopItemListPanel>();

        // If the slot list is empty, Initialize collects the ItemCode children again; the
        // fixed-index assignments below need at least five entries.
        if (itemListPanel.Items.Count < 1) {
            itemListPanel.Initialize();
        }
        // Slots go in ascending pack size, and MoneyShop_UpdateInfo writes store data by the same
        // index, so slot i must line up with info entry i.
        itemListPanel.Items[0].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.GoldItem1];
        itemListPanel.Items[1].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.GoldItem5];
        itemListPanel.Items[2].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.GoldItem9];
        itemListPanel.Items[3].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.GoldItem20];
        itemListPanel.Items[4].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.GoldItem39];
    }

    /// <summary>
    /// Same steps as CreateGoldShop, but for submoney with the SHOP_GOLD text keys and with the two
    /// objects hidden.
    /// </summary>
    public void CreateSilverShop()
    {
        this.Title = Localization.instance.Get("SHOP_GOLD_TITLE");

        this.PossesionTitle = Localization.instance.Get("SHOP_GOLD_POSSESION_TITLE");

        this.PossesionContent = KjUser.User.submoney.ToString("#,0") + Localization.instance.Get("SHOP_GOLD_COUNTNAME");

        if (SilvershopPanel == null) {
            SilvershopPanel = Instantiate(ShopItemListPanelPrefab) as GameObject;
            SilvershopPanel.name = "SilverShop";
            Common.PrefabController.SetParent(SilvershopPanel, BodyPanel);
        }

        RiyoukiyakuObject.SetActive(false);
        SikinkessaiObject.SetActive(false);

        HaveTitle.transform.parent.gameObject.transform.localPosition = new Vector3(0, -150);


        ShopItemListPanel itemListPanel = SilvershopPanel.GetComponent<ShopItemListPanel>();

        if (itemListPanel.Items.Count < 1) {
            itemListPanel.Initialize();
        }

        itemListPanel.Items[0].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.SilverItem1];
        itemListPanel.Items[1].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.SilverItem10];
        itemListPanel.Items[2].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.SilverItem100];
        itemListPanel.Items[3].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.SilverItem500];
        itemListPanel.Items[4].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.SilverItem1000];
    }

    /// <summary>
    /// Same steps as CreateSilverShop, for submoney2 and the GlassItem codes.
    /// </summary>
    public void CreateGlassShop()
    {
        this.Title = Localization.instance.Get("SHOP_GLASS_TITLE");

        this.PossesionTitle = Localization.instance.Get("SHOP_GLASS_POSSESION_TITLE");

        this.PossesionContent = KjUser.User.submoney2.ToString("#,0") + Localization.instance.Get("SHOP_GLASS_COUNTNAME");

        if (GlassshopPanel == null) {
            GlassshopPanel = Instantiate(ShopItemListPanelPrefab) as GameObject;
            GlassshopPanel.name = "GlassShop";
            Common.PrefabController.SetParent(GlassshopPanel, BodyPanel);
        }

        RiyoukiyakuObject.SetActive(false);
        SikinkessaiObject.SetActive(false);

        HaveTitle.transform.parent.gameObject.transform.localPosition = new Vector3(0, -150);

        ShopItemListPanel itemListPanel = GlassshopPanel.GetComponent<ShopItemListPanel>();

        if (itemListPanel.Items.Count < 1) {
            itemListPanel.Initialize();
        }
        itemListPanel.Items[0].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.GlassItem1];
        itemListPanel.Items[1].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.GlassItem2];
        itemListPanel.Items[2].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.GlassItem3];
        itemListPanel.Items[3].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.GlassItem4];
        itemListPanel.Items[4].ShopItem = ShopItem.Map[ShopItem.ShopItemCode.GlassItem5];
    }

    /// <summary>
    /// Shows the money balance under the stamina labels and instantiates the stamina panel once; it
    /// fills no slots.
    /// </summary>
    public void CreateStaminaShop()
    {
        this.Title = Localization.instance.Get("SHOP_STAMINA_TITLE");

        this.PossesionTitle = Localization.instance.Get("SHOP_STAMINA_POSSESION_TITLE");

        this.PossesionContent = KjUser.User.money.ToString("#,0") + Localization.instance.Get("SHOP_STAMINA_COUNTNAME");

        RiyoukiyakuObject.SetActive(false);
        SikinkessaiObject.SetActive(false);

        HaveTitle.transform.parent.gameObject.transform.localPosition = new Vector3(0, -60);

        if (StaminashopPanel == null) {
            StaminashopPanel = Instantiate(BuyStaminaShopPanelPrefab) as GameObject;
            Common.PrefabController.SetParent(StaminashopPanel, BodyPanel);
        }
    }

    /// <summary>
    /// Reuses the stamina keys for the held-amount labels and instantiates the extension card panel
    /// once.
    /// </summary>
    public void CreateExtensionCardBoxShop()
    {
        this.Title = Localization.instance.Get("SHOP_EXTENSION_CARD_BOX");
        this.PossesionTitle = Localization.instance.Get("SHOP_STAMINA_POSSESION_TITLE");
        this.PossesionContent = KjUser.User.money.ToString("#,0") + Localization.instance.Get("SHOP_STAMINA_COUNTNAME");

        RiyoukiyakuObject.SetActive(false);
        SikinkessaiObject.SetActive(false);
        HaveTitle.transform.parent.gameObject.transform.localPosition = new Vector3(0, -100);

        if (this.ExtensionCardPanel == null) {
            this.ExtensionCardPanel = Instantiate(ExtensionCardShopPanelPrefab) as GameObject;
            Common.PrefabController.SetParent(this.ExtensionCardPanel, BodyPanel);
        }
    }

    /// <summary>
    /// Needs a TweenScale on this object or a child. The destroy is added as a one-shot onFinished
    /// callback before the tween plays backward, so the dialog shrinks first and is then destroyed
    /// whole.
    /// </summary>
    public void CloseButtonClick()
    {
        KjSoundMaster.CloseMenu();
        TweenScale tween = GetComponentInChildren<TweenScale>();
        EventDelegate.Add(tween.onFinished, () => { Destroy(this.gameObject); }, true);
        tween.PlayReverse();
    }

    /// <summary>
    /// Stores the purchase component in the inherited field; ShopController calls this before
    /// MoneyShop_Open.
    /// </summary>
    public void SetMoneyShop(NxMoneyShop shop)
    {
        this.moneyShop = shop;
    }

    public void SetSubMoneyShop(NxSubMoneyShop shop)
    {
        this.subMoneyShop = shop;
    }

    public void SetSubMoneyShop2(NxSubMoneyShop2 shop)
    {
        this.subMoneyShop2 = shop;
    }

    /// <summary>
    /// 資金決済法に関する表示義務をされているページへリンクジャンプ
    /// </summary>
    private void SikinkessaiLink()
    {
        // Runs as a coroutine so the delay in OpenUrlRoutine does not hold up the caller.
        StartCoroutine(OpenUrlRoutine("http://www.shop.example/kessai/"));
    }

    private void TokusyoLink()
    {
        // Same delayed open as SikinkessaiLink, for a different page.
        StartCoroutine(OpenUrlRoutine("http://www.shop.example/specifictrade/"));
    }

    /// <summary>
    /// Plays the open sound, then waits 0.3 seconds of scaled game time before handing the URL to
    /// Application.OpenURL.
    /// </summary>
    private IEnumerator OpenUrlRoutine(string url)
    {
        KjSoundMaster.OpenMenu();

        yield return new WaitForSeconds(0.3f);

        Application.OpenURL(url);
    }

    public override void MoneyShop_OpenDialog()
    {
    }


    public override void MoneyShop_CloseDialog()
    {
    }

    public override void SubMoneyShop_OpenDialog()
    {
    }

    public override void SubMoneyShop_CloseDialog()
    {
    }

    public override void SubMoneyShop2_OpenDialog()
    {
    }

    public override void SubMoneyShop2_CloseDialog()
    {
    }

    /// <summary>
    /// Needs GoldshopPanel from CreateGoldShop, and info must hold at least one entry per slot.
    /// Each slot's item is cast to CrystalShopItem, which every gold Map entry is, and gets the
    /// store's price text, count and product ID. Refresh runs before CodeID is set.
    /// </summary>
    public override void MoneyShop_UpdateInfo(NxShopBase.MoneyInfo[] info)
    {
        DebugHelper.Log("@@@@ Updating money info");
        ShopItemListPanel itemListPanel = GoldshopPanel.GetComponent<ShopItemListPanel>();

        for (int i = 0; i < itemListPanel.Items.Count; i++) {
            CrystalShopItem item = itemListPanel.Items[i].ShopItem as CrystalShopItem;
            item.PriceString = info[i].Price;
            itemListPanel.Items[i].ShopItem.Count = info[i].Number;
            itemListPanel.Items[i].Refresh();
            itemListPanel.Items[i].CodeID = info[i].ProductId;
        }
    }


    /// <summary>
    /// Same loop for SilvershopPanel, writing the numeric Price and MoneyId; CreateSilverShop must
    /// run first.
    /// </summary>
    public override void SubMoneyShop_UpdateInfo(NxShopBase.SubMoneyInfo[] info)
    {
        DebugHelper.Log(info.Length);
        ShopItemListPanel itemListPanel = SilvershopPanel.GetComponent<ShopItemListPanel>();

        for (int i = 0; i < itemListPanel.Items.Count; i++) {
            itemListPanel.Items[i].ShopItem.Price = info[i].Price;
            itemListPanel.Items[i].ShopItem.Count = info[i].Number;
            itemListPanel.Items[i].Refresh();
            itemListPanel.Items[i].CodeID = info[i].MoneyId;
        }
    }

    /// <summary>
    /// Same loop for GlassshopPanel; CreateGlassShop must run first.
    /// </summary>
    public override void SubMoneyShop2_UpdateInfo(NxShopBase.SubMoney2Info[] info)
    {
        DebugHelper.Log(info.Length);
        ShopItemListPanel itemListPanel = GlassshopPanel.GetComponent<ShopItemListPanel>();

        for (int i = 0; i < itemListPanel.Items.Count; i++) {
            itemListPanel.Items[i].ShopItem.Price = info[i].Price;
            itemListPanel.Items[i].ShopItem.Count = info[i].Number;
            itemListPanel.Items[i].Refresh();
            itemListPanel.Items[i].CodeID = info[i].MoneyId;
        }
    }

    /// <summary>
    /// Copies the inherited Money, SubMoney and SubMoney2 into KjUser, refreshes its status, then
    /// rewrites the held-amount label for ShopCode. For example, ShopCode 3 with SubMoney2 = 2500
    /// shows "2,500" plus the glass count name.
    /// </summary>
    private void RefreshMoney()
    {
        KjUser.User.money = this.Money;
        KjUser.User.submoney = this.SubMoney;
        KjUser.User.submoney2 = this.SubMoney2;
        KjUser.RefreshStatus();

        switch (this.ShopCode) {
            case 1:
                this.PossesionContent = KjUser.User.money.ToString("#,0") + Localization.instance.Get("SHOP_CRYSTAL_COUNTNAME");
                break;
            case 2:
                this.PossesionContent = KjUser.User.submoney.ToString("#,0") + Localization.instance.Get("SHOP_GOLD_COUNTNAME");
                break;
            case 3:
                this.PossesionContent = KjUser.User.submoney2.ToString("#,0") + Localization.instance.Get("SHOP_GLASS_COUNTNAME");
                break;
            case 4:
                this.PossesionContent = KjUser.User.money.ToString("#,0") + Localization.instance.Get("SHOP_STAMINA_COUNTNAME");
                break;
        }
    }

    /// <summary>
    /// msg is a localization key. The method hides the communicating panel and updates balances
    /// before showing an OK-only dialog. Pressing OK plays the close sound, clears cdiag and moves
    /// the base class's state on through NextStatus.
    /// </summary>
    public override void ConfirmationDialog_Open(string msg)
    {
        DebugHelper.Log("confirmationOpen");
        this.CloseAllDialogs();

        this.RefreshMoney();

        this.cdiag = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);

        this.cdiag.Confirmd = () => {
            KjSoundMaster.CloseMenu();
            this.cdiag = null;
            this.ConfirmationDialog_ConfirmButtonClicked();
        };

        this.cdiag.Content = Localization.instance.Get(msg);
    }

    /// <summary>
    /// Refreshes KjUser and the label from the balances in the base class's fields.
    /// </summary>
    public override void MoneyShop_DonePurchase(string moneyId)
    {
        DebugHelper.Log(" --- MoneyShop_DonePurchase --- Money = " + Money);

        this.RefreshMoney();
    }

    public override void SubMoneyShop_DonePurchase(string moneyId)
    {
        DebugHelper.Log(" --- SubMoneyShop_DonePurchase --- SubMoney = " + SubMoney);
        this.RefreshMoney();
    }

    public override void SubMoneyShop2_DonePurchase(string moneyId)
    {
        DebugHelper.Log(" --- SubMoneyShop2_DonePurchase --- SubMoney2 = " + SubMoney2);

        this.RefreshMoney();
    }

    public override void ConfirmationDialog_ConfirmButtonClicked()
    {
        this.NextStatus();
    }

    /// <summary>
    /// Steps the base class's state back through BackStatus.
    /// </summary>
    public override void ConfirmationDialog_CloseButtonClicked()
    {
        this.BackStatus();
    }

    public override bool ConfirmationDialog_IsOpen()
    {
        return this.cdiag != null;
    }

    public override void AgeCheckDialog_Open()
    {
        //nothing
    }

    public override void AgeCheckDialog_ConfirmButtonClicked()
    {
        //nothing
    }

    public override void AgeCheckDialog_CloseButtonClicked()
    {
        //nothing
    }

    public override void AgeCheckDialog_Confirmed()
    {
        //nothing
    }

    /// <summary>
    /// Reports no pending age check; for shop 1, ShopController checks age before this dialog is
    /// created.
    /// </summary>
    public override bool AgeCheckDialog_IsAgeCheck()
    {
        return false;
    }

    /// <summary>
    /// Progresses the dialog open.
    /// </summary>
    /// <param name='msg'>
    /// Message.
    /// </param>
    public override void ProgressDialog_Open(string msg)
    {
        // CloseAllDialogs only turns the communicating panel off and leaves cdiag as it is; the
        // panel is then turned back on to show progress.
        this.CloseAllDialogs();
        CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }

    public override void CloseAllDialogs()
    {
        CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }
}
