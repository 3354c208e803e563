/*
 * Opens the shop dialog, keeping at most one MainShop prefab instance in a static field for all
 * controllers. A menu button or the static overload passes a shop code to CreateShop, which
 * destroys any previous shop and loads the prefab under the scene's UIRoot. For code 1 it first
 * sends first-time buyers to the age check and refuses players under 20. Codes 1 to 3 attach a
 * purchase component and open its flow, while 4 and 5 only lay out their panels.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class ShopController:MonoBehaviour
{
    /// <summary>
    /// Resource path passed to AssetLoader for each new shop.
    /// </summary>
    private const string PrefabShopDialog = "Prefabs/MainShop";

    public int ShopCode;
	
    /// <summary>
    /// Static, so destroying any controller also destroys the shared shop and clears this
    /// reference.
    /// </summary>
    private static GameObject MainShopObject;

    void OnDestroy()
    {
        if (MainShopObject != null) {
            GameObject.Destroy(MainShopObject);
        }

        MainShopObject = null;
    }

    void CloseButtonClick()
    {
        DebugHelper.Log("CloseButtonClick");
    }

    /// <summary>
    /// The parent worked out here is replaced inside CreateShop by the scene's UIRoot.
    /// </summary>
    public void ShopMenuButtonClick(int shopId)
    {
        ShopCode = shopId;
        var parent = this.transform.parent.gameObject;

        if (parent == null) {
            parent = GameObject.FindObjectOfType<UIRoot>().gameObject;
        }

        CreateShop(parent, ShopCode, Vector3.zero);
    }

    public static void CreateShop(int shopCode)
    {
        CreateShop(null, shopCode, Vector2.zero);
    }

    /// <summary>
    /// True only when the shop object exists and is itself active; Unity's == treats a destroyed
    /// object as null, so a destroyed shop also gives false.
    /// </summary>
    public static bool IsShopActive
    {
        get
        {
            bool check = true;
            return !(MainShopObject == null || MainShopObject.activeSelf != check);
        }
    }

    public static void CreateShop(GameObject go, int shopCode, Vector3 pos)
    {
        if (MainShopObject != null) {
            GameObject.DestroyObject(MainShopObject);
        }

        go = GameObject.FindObjectOfType<UIRoot>().gameObject;

        KjSoundMaster.OpenMenu();

        // While BuyFirstTime is still 0, shop 1 opens the age check dialog instead, and no shop is
        // created.
        int buyfirsttime = PlayerPrefs.GetInt("BuyFirstTime", 0);

        if (shopCode == 1 && buyfirsttime == 0) {
            AgeCheck.CreateAgeCheckDialog();
            return;
        }

        if (shopCode == 1) {
            var bithday_save_str = PlayerPrefs.GetString("BirthDay", string.Empty);
            var birthday = Convert.ToDateTime(bithday_save_str);
            DebugHelper.Log("-----------------------------------------------");
            DebugHelper.Log(birthday);
            // Age in whole years: the year difference, minus one if this year's birthday is still
            // ahead. For example, 20 years between the birth year and this year, with the birthday
            // one day away, gives 20 - 1 = 19, which is refused.
            var today = System.DateTime.Today;
            var age = today.Year - birthday.Year;
            if (today.Month < birthday.Month || (today.Month == birthday.Month && today.Day < birthday.Day)) {
                age--;
            }

            if (age >= 20) {
                MainShopObject = Instantiate(AssetLoader.LoadAsset(PrefabShopDialog, true)) as GameObject;
                Common.PrefabController.SetParent(MainShopObject, go);
                MainShop tmpShop = MainShopObject.GetComponentInChildren<MainShop>();
                tmpShop.ShopCode = shopCode;
                tmpShop.CreateGoldShop();
                // Balances are seeded from KjUser and the purchase component is set before
                // MoneyShop_Open, so the callbacks and RefreshMoney start from current values.
                NxMoneyShop moneyShop = MainShopObject.AddComponent<NxMoneyShop>();
                tmpShop.Money = KjUser.User.money;
                tmpShop.SubMoney = KjUser.User.submoney;
                tmpShop.SubMoney2 = KjUser.User.submoney2;
                tmpShop.SetMoneyShop(moneyShop);
                tmpShop.MoneyShop_Open();
            } else {
                CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
                KjConfirmDialog cdiag = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
                cdiag.Title = Localization.instance.Get("Common_Age_Title");
                cdiag.Content = Localization.instance.Get("AGE_CHECK_SORRY");
            }

        } else {
            // ShopCode is set before the Create call so RefreshMoney picks the right label; codes
            // 4 and 5 add no purchase component, and codes outside 2 to 5 get no Create call.
            MainShopObject = Instantiate(AssetLoader.LoadAsset(PrefabShopDialog, true)) as GameObject;
            Common.PrefabController.SetParent(MainShopObject, go);
            MainShop tmpShop = MainShopObject.GetComponentInChildren<MainShop>();
            tmpShop.ShopCode = shopCode;
            switch (shopCode) {
                case 2:
                    tmpShop.CreateSilverShop();

                    NxSubMoneyShop submoneyShop = MainShopObject.AddComponent<NxSubMoneyShop>();
                    tmpShop.Money = KjUser.User.money;
                    tmpShop.SubMoney = KjUser.User.submoney;
                    tmpShop.SubMoney2 = KjUser.User.submoney2;
                    tmpShop.SetSubMoneyShop(submoneyShop);
                    tmpShop.SubMoneyShop_Open();

                    break;
                case 3:
                    tmpShop.CreateGlassShop();
                    NxSubMoneyShop2 submoney2Shop = MainShopObject.AddComponent<NxSubMoneyShop2>();
                    tmpShop.Money = KjUser.User.money;
                    tmpShop.SubMoney = KjUser.User.submoney;
                    tmpShop.SubMoney2 = KjUser.User.submoney2;
                    tmpShop.SetSubMoneyShop2(submoney2Shop);
                    tmpShop.SubMoneyShop2_Open();

                    break;
                case 4:
                    tmpShop.CreateStaminaShop();
                    break;
                case 5:
                    tmpShop.CreateExtensionCardBoxShop();
                    break;
            }
        }
    }
}
