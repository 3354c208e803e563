/*
 * Runs the Migy educate screen, where cards picked on an inventory panel are fused into the user's
 * Migy for a sub-money cost. Start wires callbacks on both panels so each check change or Migy
 * change recomputes the cost with KjUser.GetEducateCost and mirrors it onto the fuse panel. A
 * two-state machine in RePosition slides between the fuse panel and the selection panel. A
 * confirmed dialog that passes the money check runs EducateRoutine, which posts the cards,
 * replaces KjUser.User, reloads the card list and loads the MigyEditMovie scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class EducateInitializer : BaseInitializer
{
    /// <summary>
    /// Copied once into the inventory panel by SetFuseInventoryPanel during Start, so changing it
    /// later has no effect there.
    /// </summary>
    public int MaxSelectCount = 8;
    public EducateConfirmDialog ConfirmDialog;
    public EducateFusePanel EducateFusePanel;
    public EducateInventoryPanel EducateInventoryPanel;
    public RookieHelpPanel RookieHelpPanel;

    /// <summary>
    /// Holds the Migy as it was before the server response replaces KjUser.User; stays null until a
    /// confirmation passes the money check.
    /// </summary>
    public static BaseMigy OriginMigi = null;
    private enum EducateState
    {
        ShowEducatePanel,
        ShowSelectPanel
    };

    /// <summary>
    /// Starts at ShowEducatePanel, the enum's zero value, which matches InitializePositions
    /// centering the fuse panel.
    /// </summary>
    private EducateState state;

    /// <summary>
    /// Filled only at the end of a successful EducateRoutine; being static it outlives this
    /// component when the next scene loads.
    /// </summary>
    public static List<BaseCard> FuseCards = new List<BaseCard>();

    private void Start()
    {
        SetEducateFusePanel();
        SetFuseInventoryPanel();

        InitializePositions();

        ConfirmDialog.Content = Localization.instance.Get("EDUCATE_CONFIRM");
        // Nothing happens unless CheckSubMoney accepts the current cost; OriginMigi is captured
        // before the routine starts because the routine overwrites KjUser.User.
        ConfirmDialog.Confirmed += delegate(GameObject dialog)
        {
            if (KjUser.CheckSubMoney(EducateInventoryPanel.Money))
            {
                DebugHelper.Log("Educate local money " + (KjUser.User.submoney - EducateInventoryPanel.Money));
                KjSoundMaster.Decide();
                CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
                OriginMigi = KjUser.User.Migy;
                StartCoroutine(EducateRoutine());
            }
        };

        // The tutorial help shows once: the flag is cleared right away, and nothing happens when
        // no RookieHelpPanel is assigned.
        if (RookieHelpPanel && KjTutorial.NeedEducateTutorial)
        {
            RookieHelpPanel.Show(1, "tu_migi");
            KjTutorial.NeedEducateTutorial = false;
        }
    }

    /// <summary>
    /// initializes the panel positions.
    /// </summary>
    private void InitializePositions()
    {
        // Both panels snap off-screen right with zero duration, then only the fuse panel fades to
        // center, leaving the inventory hidden.
        Move(EducateInventoryPanel.gameObject, DockType.OutsideRight, 0f);
        Move(EducateFusePanel.gameObject, DockType.OutsideRight, 0);
        FadeMove(EducateFusePanel.gameObject, DockType.Center, 0f);
    }

    private void SetEducateFusePanel()
    {
        // Tapping the card area moves forward to the selection panel.
        EducateFusePanel.CardPanelClicked = delegate()
        {
            KjSoundMaster.OpenMenu();
            RePosition(true);
        };

        EducateFusePanel.FuseButtonEnabled = false;
        EducateFusePanel.FuseButtonClicked = delegate()
        {
            KjSoundMaster.OpenMenu();
            ConfirmDialog.gameObject.SetActive(true);
            if (EducateFusePanel.CardSlots.Count(cs => cs.Card != null) <= 0)
            {
                return;
            }

            // The dialog's rarity is the highest rare among filled slots, starting at 0; for slots
            // with rare 2, empty and 4 it becomes 4.
            int rarity = 0;
            foreach (UserCard uc in EducateFusePanel.CardSlots)
            {
                if (uc.Card != null && uc.Card.rare > rarity)
                {
                    rarity = uc.Card.rare;
                }
            }
            ConfirmDialog.Rarity = rarity;
            ConfirmDialog.Cost = EducateInventoryPanel.Money;
            ConfirmDialog.OwnCoin = KjUser.User.submoney;
            // Empty slots stay in this list as null entries.
            ConfirmDialog.Cards = EducateFusePanel.CardSlots.Select(cs => cs.Card).ToList();
        };

        // The cost depends on the Migy, so a Migy change reruns the same cost recalculation as a
        // selection change, leaving button states untouched.
        EducateFusePanel.CurrentMigyChanged = delegate()
        {
            BaseCard[] fusecards = EducateInventoryPanel.SelectedCards.Select(uc => uc.Card).ToArray();
            EducateInventoryPanel.Money = KjUser.GetEducateCost(KjUser.User.Migy, fusecards);

            EducateFusePanel.Money = EducateInventoryPanel.Money;
            EducateFusePanel.UpdateEducatePanel(EducateInventoryPanel.SelectedCards);
        };
    }

    private IEnumerator EducateRoutine()
    {
        // Only unique ids from filled slots are sent.
        int[] cards = EducateFusePanel.CardSlots
            .Where(cs => cs.Card != null)
            .Select(cs => cs.Card.card_uniq_id).ToArray();
        // Set inside the response callback through the closure and read after the yield to decide
        // whether to continue.
        bool educated = false;

        // Runs on the KjUser singleton, and this routine waits for it to finish before checking
        // educated.
        yield return Common.MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(
            delegate ()
            {
                return NorvaNoServerKJ.EducateMigi(0, cards);
            },
            delegate (string json)
            {
                DebugHelper.Log("EducateMigi()" + json);
                BaseUser user = BaseUser.JsonToObject(json);
                // A parsed user replaces KjUser.User, so later cost calculations use the new
                // submoney and Migy; a null parse hides the overlay and shows a notice.
                if (user != null)
                {
                    DebugHelper.Log("Educate remote money " + user.submoney);
                    KjUser.User = user;
                    educated = true;
                }
                else
                {
                    CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
                    KjConfirmDialog dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
                    dialog.Title = "Notice";
                    dialog.Content = "Fail to educate migi!";
                }
            }, true));
        // On failure the routine stops here and the screen stays as it was under the notice
        // dialog.
        if (!educated)
        {
            yield break;
        }

        // The card list is reloaded only after the user is replaced, then the inventory is rebuilt
        // from it.
        yield return StartCoroutine(KjUser.GetUserCardListRoutine());
        EducateInventoryPanel.SetCards();
        
        // Taken from the fuse slots, so it holds the cards that were sent in the request.
        FuseCards = EducateFusePanel.CardSlots.Where(cs => cs.Card != null).Select(cs => cs.Card).ToList();

        ScreenTransition.LoadLevel("MigyEditMovie", 0.5f, true, false, null);
    }

    private void SetFuseInventoryPanel()
    {
        // Both buttons start disabled; only a CheckChanged handler turns them on.
        EducateInventoryPanel.ConfirmButtonEnabled = false;
        EducateInventoryPanel.MaxSelectCount = MaxSelectCount;
        EducateInventoryPanel.Message = Localization.instance.Get("INVENTORY_FUSE_SELECT");
        // Each added card gets its own handler; each toggle recomputes cost from all selected
        // cards and enables both buttons only while at least one is selected, so unchecking the
        // last card disables them again.
        EducateInventoryPanel.CardAdded = delegate(UserCard card)
        {
            card.CheckOnClick = true;
            card.CheckChanged += delegate(bool bchecked)
            {
                DebugHelper.Log("Educate panel CheckChanged");
                BaseCard[] fusecards = EducateInventoryPanel.SelectedCards.Select(uc => uc.Card).ToArray();
                EducateInventoryPanel.Money = KjUser.GetEducateCost(KjUser.User.Migy, fusecards);

                EducateFusePanel.Money = EducateInventoryPanel.Money;
                EducateInventoryPanel.ConfirmButtonEnabled = EducateInventoryPanel.SelectedCards.Count > 0;
                EducateFusePanel.FuseButtonEnabled = EducateInventoryPanel.SelectedCards.Count > 0;
                EducateFusePanel.UpdateEducatePanel(EducateInventoryPanel.SelectedCards);
            };
        };

        // Confirming the selection goes back to the fuse panel.
        EducateInventoryPanel.Confirmed = delegate()
        {
            KjSoundMaster.OpenMenu();
            RePosition(false);
        };
    }

    private void OnSelectButtonClick()
    {
        KjSoundMaster.Decide();
        RePosition(true);
    }

    /// <summary>
    /// Forward moves only from ShowEducatePanel to ShowSelectPanel and does nothing in the select
    /// state; backward returns from the select panel to the fuse panel, or from the fuse panel
    /// calls the base back handler.
    /// </summary>
    private void RePosition(bool movefoward)
    {
        if (movefoward)
        {
            switch (state)
            {
                case EducateState.ShowEducatePanel:
                    {
                        FadeMove(EducateFusePanel.gameObject, DockType.OutsideLeft);
                        // Snapped outside right first so its fade to center starts from that edge.
                        Move(EducateInventoryPanel.gameObject, DockType.OutsideRight);
                        FadeMove(EducateInventoryPanel.gameObject, DockType.Center);
                        state = EducateState.ShowSelectPanel;
                    }
                    break;
                case EducateState.ShowSelectPanel:
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (state)
            {
                case EducateState.ShowEducatePanel:
                    base.OnBackButtonClick();
                    break;
                case EducateState.ShowSelectPanel:
                    {
                        FadeMove(EducateInventoryPanel.gameObject, DockType.OutsideRight);
                        // Mirrors the forward move: the fuse panel reenters from the left, the
                        // side it left by.
                        Move(EducateFusePanel.gameObject, DockType.OutsideLeft);
                        FadeMove(EducateFusePanel.gameObject, DockType.Center);
                        state = EducateState.ShowEducatePanel;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Routing through RePosition makes back on the selection panel return to the fuse panel
    /// instead of calling the base handler.
    /// </summary>
    protected override void OnBackButtonClick()
    {
        KjSoundMaster.Cancel();
        RePosition(false);
    }
}
