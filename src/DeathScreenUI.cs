/*
 * Runs the continue-after-death window. The text shows the continue price from the settings, and
 * the label shows the user's current money. Clicking continue either spends that price through a
 * server coroutine and then tells the EndGameWatcher to continue, or, when money is short, opens
 * the shop. In that case it sets waitForShop so Update refreshes the money label once the shop
 * closes. InitText must run before a click, since it is what finds the watcher.
 */
using System.Collections;
using UnityEngine;

public class DeathScreenUI : MonoBehaviour
{
    public UILabel CrystalLabel;
    public UILabel Text;
    public MainShop mainShop;

    EndGameWatcher endGameWatcher;
    bool waitForShop;

    void Start()
    {
        InitText();
    }

    public void InitText()
    {
        endGameWatcher = FindObjectOfType<EndGameWatcher>();

        // int.Parse throws a FormatException if the Continue_Cost setting is not a whole number.
        int price = int.Parse(KjUser.GetSettingValue("Continue_Cost"));
        Text.text = string.Format(Localization.instance.Get("BattleScreen_DeathWindow_Text"), price);

        refreshCrystalLabel();
    }

    void refreshCrystalLabel()
    {
        var crystal = KjUser.User.money;
        // The "#,0" format groups thousands with no decimals, so 12345 shows as 12,345 under a
        // culture that uses commas.
        CrystalLabel.text = crystal.ToString("#,0");
    }

    IEnumerator tryBuyCrystals(int price)
    {
        if (KjUser.CheckMoney(price))
        {
            CommunicatingPanel.SetPanelActive(true);
            // Yielding on StartCoroutine waits for the consume call to finish, so the
            // communicating panel stays up for the whole server call.
            yield return StartCoroutine(NorvaNoServerKJ.ConsumeMoney(price, "1010", "continue", "clicked on continue button in battle screen"));
            CommunicatingPanel.SetPanelActive(false);
        }

        endGameWatcher.OnContinue();
    }

    void Update()
    {
        if (waitForShop && !ShopController.IsShopActive)
        {
            // The flag is cleared first, so the label is refreshed once per shop visit rather than
            // every frame.
            waitForShop = false;
            refreshCrystalLabel();
        }
    }

    void OnClickContinue()
    {
        var crystal = KjUser.User.money;
        var price = int.Parse(KjUser.GetSettingValue("Continue_Cost"));

        if (crystal >= price)
        {
            StartCoroutine(tryBuyCrystals(price));
        }
        else
        {
            ShopController.CreateShop(
                UICamera.mainCamera.gameObject,
                1,
                Vector3.zero);
            // Update polls this flag together with ShopController.IsShopActive.
            waitForShop = true;
        }
    }

}
