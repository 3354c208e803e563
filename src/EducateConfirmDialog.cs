/*
 * A confirmation dialog that shows a cost, the user's coins and up to as many cards as it has
 * UserCard children. On confirm, a rarity above SR in Card_Rarity's numeric order opens a second
 * OK/Cancel dialog; that dialog's OK runs the base confirm and its Cancel runs CancelClicked. Any
 * other rarity goes straight to the base confirm.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 育成タブで使用するダイアログ
/// </summary>
public class EducateConfirmDialog : BaseDialog
{
    public UISprite ConfirmButton, CancelButton;
    public UILabel CostLabel, OwnCoinLabel;

    [HideInInspector]
    public int Rarity;

    int cost;
    public int Cost
    {
        get { return cost; }
        set
        {
            cost = value;
            CostLabel.text = cost.ToString("#,0");
            
        }
    }

    public int OwnCoin { set { OwnCoinLabel.text = value.ToString("#,0"); } }

    public List<BaseCard> Cards
    {
        set
        {
            if (value == null) return;

            // The search includes inactive children. Cards beyond the number of children are not
            // shown, and children beyond the number of cards keep their earlier cards.
            UserCard[] cardImages = GetComponentsInChildren<UserCard>(true);

            for (int i = 0; i < System.Math.Min(value.Count, cardImages.Length); i++)
            {
                cardImages[i].Card = value[i];
            }
        }
    }

    /// <summary>
    /// Sets Rarity before confirming, because it alone decides whether the second dialog appears.
    /// </summary>
    protected override void ConfirmClicked()
    {
        // N以上は確認をする
        if (Rarity > (int)Card_Rarity.SR)
        {
            KjSoundMaster.OpenMenu();
            // カード消去・変換のメッセージ
            var dlg = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
            dlg.Title = Localization.instance.Get("Common_Dialog_Title");
            dlg.Content = Localization.instance.Get("FUSE_RARE_SELL_CONFIRM");

            dlg.Confirmd = base.ConfirmClicked;
            dlg.Cancelled = CancelClicked;
        }
        else
        {
            base.ConfirmClicked();
        }
    }
}
