/*
 * Drives a three-step card fusion screen: pick a base card, review the fusion panel, then pick
 * material cards from an inventory panel. Start wires callbacks into the three panels and the
 * confirm dialog. RePosition slides panels in or out and moves the private State forward or back
 * between the steps. Confirming the dialog, if KjUser.CheckSubMoney passes, runs FuseRoutine. That
 * routine calls the fuse API, applies the returned coins and card, and on success stores origin,
 * result and material cards in the static fields before loading the CardFuseMovie scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System.Linq;

/// <summary>
/// 融合をコントロールする
/// </summary>
public class InventoryFuseInitializer : BaseInitializer
{
    public FuseInventoryPanel FuseInventoryPanel;
    public FusePanel FusePanel;
    public FuseBaseInventoryPanel BasecardPanel;
    public EducateConfirmDialog ConfirmDialog;
    public RookieHelpPanel RookieHelpPanel;
    /// <summary>
    /// Set by FuseRoutine only after a successful fuse, just before the CardFuseMovie scene loads;
    /// as static fields they keep their values across that scene change.
    /// </summary>
    public static BaseCard OriginCard;
    public static BaseCard TargetCard;
    public static List<BaseCard> FuseCards;

    /// <summary>
    /// Which panel is currently centered; RePosition steps BaseCardPanel to FusePanel to
    /// FuseCardPanel going forward and back the same way.
    /// </summary>
    private enum FuseState
    {
        BaseCardPanel = 0, FusePanel = 1, FuseCardPanel = 2
    }

    private FuseState State = FuseState.BaseCardPanel;
    


    private void Start()
    {
        // SetFuseInventoryPanel reads FusePanel.CardSlots.Count to limit how many cards can be
        // selected.
        SetBaseCardPanel();
        SetFusePanel();
        SetFuseInventoryPanel();
        InitializePositions();
        ConfirmDialog.gameObject.SetActive(false);
        // The help panel may be left unassigned; once shown, the tutorial flag is cleared so it is
        // not shown again while the flag stays false.
        if (RookieHelpPanel && KjTutorial.NeedFuseTutorial)
        {
            RookieHelpPanel.Show((int)RookieHelpPanel.HelpType.FUSE_EVOLVE, "tu_skill");
            KjTutorial.NeedFuseTutorial = false;
        }
    }

    private void InitializePositions()
    {
        // All three panels start off-screen to the right, and only the base card panel fades to
        // center, matching the initial State of BaseCardPanel.
        Move(FusePanel.gameObject, DockType.OutsideRight, 0f);
        Move(FuseInventoryPanel.gameObject, DockType.OutsideRight, 0f);
        Move(BasecardPanel.gameObject, DockType.OutsideRight, 0f);
        FadeMove(BasecardPanel.gameObject, DockType.Center, 0f);
    }

    /// <summary>
    /// 素材選択パネルのセットアップ
    /// </summary>
    private void SetBaseCardPanel()
    {
        BasecardPanel.Message = Localization.instance.Get("INVENTORY_FUSE_TITLE");
        BasecardPanel.CardAdded = (card) =>
        {
            card.Clicked = () =>
            {
                // Only cards whose evo starts with "cr_" (ordinal comparison) can become the base;
                // clicks on other cards do nothing. From BaseCardPanel, RePosition(true) brings
                // the fusion panel to center.
                if (card.Card != null && card.Card.evo.StartsWith("cr_", System.StringComparison.Ordinal))
                {
                    KjSoundMaster.OpenMenu();
                    RePosition(true);
                    FusePanel.Origin = card.Card;
                    FuseInventoryPanel.SetCards();
                    FuseInventoryPanel.FixedCard = card.Card;
                    FuseInventoryPanel.FixedCardSlot.TextLabel.text = Localization.instance.Get("INVENTORY_BASE_CARD");
                }
            };
        };

    }

    /// <summary>
    /// 融合パネルのセットアップ
    /// </summary>
    private void SetFusePanel()
    {
        // Clicking the card area moves forward from FusePanel to the material picker
        // (FuseCardPanel).
        FusePanel.CardPanelClicked = () =>
        {
            KjSoundMaster.OpenMenu();
            RePosition(true);
        };

        ConfirmDialog.Content = Localization.instance.Get("FUSE_CONFIRM");
        // Cancelling only hides the communicating overlay; slots and selections stay as they are.
        ConfirmDialog.Cancelled += dialog =>
        {
            CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
        };

        ConfirmDialog.Confirmed += dialog =>
        {
            // FusePanel.Cost is the value last computed in the inventory CheckChanged handler.
            // When CheckSubMoney returns false, this handler does nothing further.
            if (KjUser.CheckSubMoney(FusePanel.Cost))
            {
                CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
                KjSoundMaster.Decide();
                DebugHelper.Log("Fuse local money " + (KjUser.User.submoney - FusePanel.Cost));

                StartCoroutine(FuseRoutine());
            }
        };

        FusePanel.FuseButtonClicked = () =>
        {
            // The dialog opens only if at least one slot holds a card and a base card is fixed.
            if (FusePanel.CardSlots.Where(cs => cs.Card != null).Count() > 0 && FuseInventoryPanel.FixedCard != null)
            {
                KjSoundMaster.OpenMenu();

                // The dialog gets the highest rare among filled slots; for materials with rare 2,
                // 4 and 3 it shows 4.
                int rarity = 0;
                foreach (var slot in FusePanel.CardSlots)
                {
                    if (slot.Card != null)
                    {
                        if (slot.Card.rare > rarity)
                        {
                            rarity = slot.Card.rare;
                        }
                    }
                }
                ConfirmDialog.Rarity = rarity;
                ConfirmDialog.Cost = FusePanel.Cost;
                ConfirmDialog.OwnCoin = KjUser.User.submoney;
                // Cards keeps one entry per slot, so empty slots are passed as nulls.
                ConfirmDialog.Cards = FusePanel.CardSlots.Select(cs => cs.Card).ToList();
                ConfirmDialog.gameObject.SetActive(true);
            }
        };
    }

    private IEnumerator FuseRoutine()
    {
        // Only filled slots contribute material ids, and these are sent together with the fixed
        // base card's id.
        var cards = FusePanel.CardSlots.Where(cs => cs.Card != null).Select(cs => cs.Card.card_uniq_id).ToArray();
        var fusesucceed = false;
        yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(
            () => NorvaNoServerKJ.FuseUserCard(FuseInventoryPanel.FixedCard.card_uniq_id, cards),
            (json) =>
            {
                DebugHelper.Log("FuseUserCard(): " + json);
                var dict = json.dictionaryFromJson();
                // On a true result, the entry may carry the server's coin total, which replaces
                // the local value, and the new card.
                if ((bool)dict["result"])
                {
                    fusesucceed = true;
                    var entry = dict["entry"] as Dictionary<string, object>;
                    if (entry.ContainsKey("submoney"))
                    {
                        int money = int.Parse(entry["submoney"].ToString());
                        DebugHelper.Log("Fuse remote money " + money);
                        KjUser.User.submoney = money;
                        KjUser.RefreshStatus();
                    }
                    if (entry.ContainsKey("card"))
                    {
                        TargetCard = BaseCard.DictToObject(entry["card"] as Dictionary<string, object>);
                        DebugHelper.Log("newcard: " + TargetCard.card_uniq_id);
                        // If the base card was the leader, the leader reference is switched to the
                        // new card.
                        if (FuseInventoryPanel.FixedCard.card_uniq_id == KjUser.User.LeaderCard.card_uniq_id)
                        {
                            KjUser.User.LeaderCard = TargetCard;
                        }
                    }

                }
            }, isAuth: true));

        // On success, the user card list is reloaded before the movie scene is requested.
        if (fusesucceed)
        {
            yield return StartCoroutine(KjUser.GetUserCardListRoutine());
            OriginCard = FusePanel.Origin;
            FuseCards = FusePanel.CardSlots.Where(cs => cs.Card != null).Select(cs => cs.Card).ToList();
            ScreenTransition.LoadLevel("CardFuseMovie");
        }

        // These cleanup steps run after both outcomes: slots and selections are cleared, and the
        // view steps back one state.
        KjSoundMaster.OpenMenu();
        RevertFusePanel();
        RePosition(false);
        CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }

    /// <summary>
    /// カード選択パネルのセットアップ
    /// </summary>
    private void SetFuseInventoryPanel()
    {
        // One selectable card per fusion slot.
        FuseInventoryPanel.MaxSelectCount = FusePanel.CardSlots.Count;
        FuseInventoryPanel.ConfirmButtonEnabled = false;
        FuseInventoryPanel.ConfirmButtonLabel = Localization.instance.Get("Common_Dialog_Title");
        FuseInventoryPanel.CancelButtonLabel = Localization.instance.Get("INVENTORY_SELECT_CLEAR");
        FuseInventoryPanel.Message = Localization.instance.Get("INVENTORY_FUSE_SELECT");

        // カード追加時の処理
        FuseInventoryPanel.CardAdded = card =>
        {
            card.CheckOnClick = true;
            // Each check change recomputes the cost from the origin and all currently selected
            // cards. FusePanel.Cost then feeds both the dialog and the coin check.
            card.CheckChanged += (bchecked) =>
            {
                DebugHelper.Log("Fuse panel CheckChanged");
                FuseInventoryPanel.ConfirmButtonEnabled = FuseInventoryPanel.SelectedCardCount > 0;
                FuseInventoryPanel.Money = KjUser.GetFuseCost(FusePanel.Origin, FuseInventoryPanel.SelectedCards.Select(uc => uc.Card).ToArray());
                FusePanel.Cost = FuseInventoryPanel.Money;
            };
        };

        // The selection is copied into the slots first. OnBackButtonClick then plays the cancel
        // sound and returns from FuseCardPanel to FusePanel.
        FuseInventoryPanel.Confirmed = () =>
        {
            UpdateFusePanel();
            OnBackButtonClick();
        };

        FuseInventoryPanel.Canceled = () =>
        {
            UpdateFusePanel();
        };
    }

    /// <summary>
    /// 融合パネルのアップデート
    /// </summary>
    private void UpdateFusePanel()
    {
        DebugHelper.Log("UpdateFusePanel");
        var cards = FuseInventoryPanel.SelectedCards;
        var count = FusePanel.CardSlots.Where(cs => cs.Card != null).Count();
        // Slots beyond the new selection are cleared, then the first cards.Count slots are filled
        // in order. With 3 filled slots and 1 selected card, slots 1 and 2 are emptied and slot 0
        // is set. The indexing relies on the selection not exceeding CardSlots.Count, the limit
        // given as MaxSelectCount.
        if (count > cards.Count)
        {
            for (var i = cards.Count; i < count; i++)
            {
                FusePanel.CardSlots[i].Card = null;
            }
        }
        for (var i = 0; i < cards.Count; i++)
        {
            FusePanel.CardSlots[i].Card = cards[i].Card;
        }

        FusePanel.ExpBar.FuseCards = cards.Select(cs => cs.Card).ToList();
        FusePanel.FuseButtonEnabled = cards.Count > 0;
        FusePanel.ResetTip();
    }

    /// <summary>
    /// 融合パネルを元に戻す
    /// </summary>
    private void RevertFusePanel()
    {
        // Null slot entries are skipped.
        FusePanel.CardSlots.ForEach(slot => { if (slot != null) slot.Card = null; });
        FusePanel.ResetTip();
        FusePanel.FuseButtonEnabled = false;
        FuseInventoryPanel.UnselectAll();
        FuseInventoryPanel.FixedCard = null;
    }

    /// <summary>
    /// UIを組み替える
    /// forward == true 進む
    /// forward == false 戻る
    /// </summary>
    private void RePosition(bool forward)
    {
        // Going forward from FuseCardPanel has no case and changes nothing.
        if (forward)
        {
            switch (State)
            {
                case FuseState.BaseCardPanel:
                    FadeMove(BasecardPanel.gameObject, DockType.OutsideLeft, 0f);
                    Move(FusePanel.gameObject, DockType.OutsideRight, 0f);
                    FadeMove(FusePanel.gameObject, DockType.Center, 0f);
                    State = FuseState.FusePanel;
                    break;
                case FuseState.FusePanel:
                    FadeMove(FusePanel.gameObject, DockType.OutsideLeft, 0f);
                    Move(FuseInventoryPanel.gameObject, DockType.OutsideRight, 0f);
                    FadeMove(FuseInventoryPanel.gameObject, DockType.Center, 0f);
                    State = FuseState.FuseCardPanel;
                    break;
            }
        }
        else
        {
            switch (State)
            {
                case FuseState.BaseCardPanel:
                    // From the first step, the back action is handed to the base class.
                    base.OnBackButtonClick();
                    break;
                case FuseState.FusePanel:
                    // Stepping back to base selection drops the chosen base card and all
                    // materials.
                    RevertFusePanel();
                    FadeMove(FusePanel.gameObject, DockType.OutsideRight, 0f);
                    Move(BasecardPanel.gameObject, DockType.OutsideLeft, 0f);
                    FadeMove(BasecardPanel.gameObject, DockType.Center, 0f);
                    State = FuseState.BaseCardPanel;
                    break;
                case FuseState.FuseCardPanel:
                    FadeMove(FuseInventoryPanel.gameObject, DockType.OutsideRight, 0f);
                    Move(FusePanel.gameObject, DockType.OutsideLeft, 0f);
                    FadeMove(FusePanel.gameObject, DockType.Center, 0f);
                    State = FuseState.FusePanel;
                    break;
            }
        }
    }

    /// <summary>
    /// Back presses are routed through the step logic instead of leaving the screen directly.
    /// </summary>
    protected override void OnBackButtonClick()
    {
        KjSoundMaster.Cancel();
        RePosition(false);
    }
}
