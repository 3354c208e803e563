/*
 * Presents one card slot, or an empty slot when no card is set. Assigning Card fills or clears the
 * labels and sprites and drops every CheckChanged listener. NGUI press and drag messages feed a
 * timer in Update that tells a tap from a hold longer than half a second. A tap runs Clicked and
 * may toggle IsSelected, which updates the parent InventoryPanel and raises CheckChanged; a hold
 * opens a detail dialog through LongPressed. DontTouch and IsFreezed show the frozen overlay, and
 * both stop a tap from changing the selection.
 */
using UnityEngine;
using System;

public class UserCard : MonoBehaviour {
    public UISprite SelectedPanel;
    public UISprite FreezedPanel;
    public UISprite RarityBackground;
    public UISprite RarityBackground2;
    public UISprite AttrBackground;
    public UISprite AttrBackground2;
    public UISprite SelectedRarityBackground;
    public UISprite SelectedRarityBackground2;
    public UISprite SelectedAttrBackground;
    public UISprite SelectedAttrBackground2;
    public UISprite FreezedRarityBackground;
    public UISprite FreezedRarityBackground2;
    public UISprite FreezedAttrBackground;
    public UISprite FreezedAttrBackground2;
    public UISprite NocardBackground;
    public UISprite LeaderIcon;
    public UISprite FavIcon;
    public UISprite NewcardLabel;
    public UISprite Content;
    public UILabel TextLabel;
    public UILabel NameLabel;
    public UIButtonScale Bs;
    public CardTag Tag;
    public UILabel ForEducation;
    public UILabel LvLabel;
    public bool CheckOnClick = false;

    public UILabel DescLabel;
    public UILabel LongDescLabel;
    public Action Clicked;

    public GameObject DetailDialogPrefab;
    public Action LongPressed;

    /// <summary>
    /// When true, IsSelected reads false and ignores writes, so a locked card cannot be selected.
    /// </summary>
    private bool dontouch = false;

    private bool ispressed = false;
    private bool isclickstarted = false;
    /// <summary>
    /// Time.time of the last press. A release within maxpressactivetime seconds counts as a tap; a
    /// longer hold counts as a long press.
    /// </summary>
    private float lastpressedtime;
    private float maxpressactivetime = .5f;

    private BaseCard card = null;
    private CardDetail carddetail = null;
    private InventoryPanel inventory;

    public event Action<bool> CheckChanged;

    public enum RareSpriteNames {
        cr_b0000, cr_b0001, cr_b0002, cr_b0003, cr_b0004, cr_b0005, cr_b0006, cr_b0007, cr_b0008
    }

    public enum AttrSpriteNames
    {
        cr_a0002, cr_a0000, cr_a0001, cr_a0003
    }

    public enum BgSpriteNames
    {
        cr_ura1, cr_ura2, cr_ura3, cr_ura4, cr_ura5
    }

    void Awake() {
        if (Bs != null) {
            Bs.enabled = false;
        }
        // Default long-press handler, set here, so any value assigned before Awake is replaced. On
        // first use it builds the detail dialog under the UI camera and keeps it inactive; later
        // presses reuse it, pointing it at the current card each time.
        LongPressed = () => {
            if (card == null) return;
            if (carddetail == null && DetailDialogPrefab) {
                GameObject go = Instantiate(DetailDialogPrefab) as GameObject;
                Common.PrefabController.SetParent(go, UICamera.mainCamera.gameObject);

                carddetail = go.GetComponent<CardDetail>();
                go.SetActive(false);
            }
            if (carddetail) {
                carddetail.Card = card;
                // Both leader panels are hidden before the dialog becomes visible, so it opens
                // without either one.
                if (carddetail.CardDetailDialog) {
                    carddetail.CardDetailDialog.LeaderPanel.gameObject.SetActive(false);
                    carddetail.CardDetailDialog.NoLeaderPanel.gameObject.SetActive(false);
                }

                // A dialog that is already active is replayed by playing its tween forward instead
                // of being activated again.
                if (carddetail.gameObject.activeSelf) {
                    carddetail.Tweener.PlayForward();
                }
                else {
                    carddetail.gameObject.SetActive(true);
                }

            }
        };
    }

    void Start() {
        inventory = GetComponentInParent<InventoryPanel>();
    }

	void Update () {
        // Example: pressed at Time.time 10.0, the first frame at 10.6 gives 0.6 > 0.5, so the hold
        // is handled here once. Clearing ispressed makes the later release skip the tap path.
        if (ispressed) {
            float time = Time.time - lastpressedtime;
            if (time > maxpressactivetime) {
                ispressed = false;
                // LongPressed requires that no drag happened since the press. The new-card flag
                // below is cleared on any hold past the limit, whether dragged or not.
                if (LongPressed != null && isclickstarted) {
                    KjSoundMaster.OpenMenu();
                    isclickstarted = false;
                    LongPressed();
                }
                if (card != null) {
                    card.newcard = false;
                    if (NewcardLabel != null) {
                        NewcardLabel.gameObject.SetActive(false);
                    }
                }
            }
        }
	}

    void OnDrag(Vector2 delta) {
        // A drag cancels both the tap and the long-press action for the current press, but the
        // hold timer in Update keeps running.
        isclickstarted = false;
    }

    void OnPress(bool isDown) {
        if (isDown) {
            ispressed = true;
            isclickstarted = true;
            lastpressedtime = Time.time;
        }
        else {
            // ispressed is still true only if Update has not already handled this press as a hold.
            if (ispressed) {
                ispressed = false;
                float time = Time.time - lastpressedtime;
                if (time <= maxpressactivetime) {
                    // Clicked fires even for an empty slot, because the card check comes after it.
                    // A frozen card still gets Clicked but is never toggled.
                    if (Clicked != null && isclickstarted) {
                        Clicked();
                    }

                    if (card == null) return;

                    if (IsFreezed) return;
                    if (CheckOnClick && isclickstarted) {
                        IsSelected = !IsSelected;
                    }

                    isclickstarted = false;
                }
            }
        }

    }

    public BaseCard Card {
        get {
            return card;
        }
        set {
            // Every assignment, even of the same card, drops all CheckChanged listeners, so
            // subscribe after setting Card.
            card = value;
            CheckChanged = null;

            if (card != null) {
                if (DescLabel) {
                    DescLabel.text = card.shortDesc;
                }

                if (LongDescLabel) {
                    LongDescLabel.text = card.desc_jp;
                }

                if (FavIcon != null) {
                    FavIcon.gameObject.SetActive(card.isprotected);
                }
                if (Content != null) {
                    Content.atlas = card.Atlas;
                    Content.spriteName = card.image;
                    Content.gameObject.SetActive(true);
                }
                if (NameLabel != null) {
                    NameLabel.gameObject.SetActive(true);
                    NameLabel.text = card.name_jp;
                }
                if (NocardBackground != null) {
                    NocardBackground.gameObject.SetActive(false);
                }
                if (RarityBackground != null) {
                    RarityBackground.gameObject.SetActive(true);
                }
                if (AttrBackground != null) {
                    AttrBackground.gameObject.SetActive(true);
                    // Attribute sprite names come from enum declaration order: cd_type 0 gives
                    // cr_a0002, and the _2 variant gives cr_a0002_2. A value outside 0 to 3
                    // becomes its digits, so 4 gives "4".
                    AttrBackground.spriteName = ((AttrSpriteNames)card.cd_type).ToString();

                }
                if (AttrBackground2 != null) {
                    AttrBackground2.spriteName = ((AttrSpriteNames)card.cd_type).ToString() + "_2";
                }
                if (RarityBackground2 != null) {
                    RarityBackground2.spriteName = ((RareSpriteNames)card.rare).ToString();
                }
                if (RarityBackground != null) {
                    // The plain rarity background rounds rare down to an even number, while the
                    // selected and frozen ones use rare as is. For example, rare 3 gives
                    // cr_b0002_bg here but cr_b0003_bg for the other two.
                    RarityBackground.spriteName = ((RareSpriteNames)(card.rare-card.rare%2)).ToString() + "_bg";
                }
                if (SelectedAttrBackground != null) {
                    SelectedAttrBackground.spriteName = ((AttrSpriteNames)card.cd_type).ToString();
                }
                if (SelectedAttrBackground2 != null) {
                    SelectedAttrBackground2.spriteName = ((AttrSpriteNames)card.cd_type).ToString() + "_2";
                }
                if (SelectedRarityBackground2 != null) {
                    SelectedRarityBackground2.spriteName = ((RareSpriteNames)card.rare).ToString();
                }
                if (SelectedRarityBackground != null) {
                    SelectedRarityBackground.spriteName = ((RareSpriteNames)card.rare).ToString() + "_bg";
                }
                if (FreezedAttrBackground != null) {
                    FreezedAttrBackground.spriteName = ((AttrSpriteNames)card.cd_type).ToString();
                }
                if (FreezedAttrBackground2 != null) {
                    FreezedAttrBackground2.spriteName = ((AttrSpriteNames)card.cd_type).ToString() + "_2";
                }
                if (FreezedRarityBackground2 != null) {
                    FreezedRarityBackground2.spriteName = ((RareSpriteNames)card.rare).ToString();
                }
                if (FreezedRarityBackground != null) {
                    FreezedRarityBackground.spriteName = ((RareSpriteNames)card.rare).ToString() + "_bg";
                }
                if (NewcardLabel != null) {
                    NewcardLabel.gameObject.SetActive(card.newcard);
                }
                if (Bs != null) {
                    Bs.enabled = true;
                }
                if (ForEducation != null) {
                    ForEducation.gameObject.SetActive(card.cd_type == CardType.Education);
                }
                if (LvLabel != null) {
                    // The level is shown for every card type except Education, which shows the
                    // ForEducation label instead.
                    LvLabel.text = string.Format("Lv.{0}", card.lv);
                    LvLabel.gameObject.SetActive(!(card.cd_type == CardType.Education));
                }

            }
            else {
                // Clearing the card also lifts the lock, which hides the frozen overlay and the
                // text label. The _2, selected and frozen background sprites are left unchanged in
                // this branch.
                DontTouch = false;
                if (FavIcon) {
                    FavIcon.gameObject.SetActive(false);
                }
                if (DescLabel) {
                    DescLabel.text = string.Empty;
                }

                if (LongDescLabel) {
                    LongDescLabel.text = string.Empty;
                }
                if (NewcardLabel != null) {
                    NewcardLabel.gameObject.SetActive(false);
                }
                if (RarityBackground != null) {
                    RarityBackground.gameObject.SetActive(false);
                }
                if (AttrBackground != null) {
                    AttrBackground.gameObject.SetActive(false);
                }
                if (Content != null) {
                    Content.gameObject.SetActive(false);
                }
                if (NameLabel != null) {
                    NameLabel.gameObject.SetActive(false);
                }
                if (NocardBackground != null) {
                    NocardBackground.gameObject.SetActive(true);
                }
                if (Bs != null) {
                    Bs.enabled = false;
                }
                if (ForEducation != null) {
                    ForEducation.gameObject.SetActive(false);
                }
                if (LvLabel != null) {
                    LvLabel.gameObject.SetActive(false);
                }
                if (LeaderIcon != null) {
                    LeaderIcon.gameObject.SetActive(false);
                }
            }

            // Runs in both branches, so a newly set card starts unselected. No CheckChanged fires
            // here, because the listeners were already dropped.
            if (SelectedPanel != null) {
                SelectedPanel.gameObject.SetActive(false);
            }
        }
    }

    public bool DontTouch {
        get {
            return dontouch;
        }
        set {
            dontouch = value;

            // Either value shows or hides the overlay and text to match, and the button scale
            // effect is disabled every time, even when unlocking.
            if (FreezedPanel) {
                FreezedPanel.gameObject.SetActive(dontouch);
            }

            if (TextLabel) {
                TextLabel.text = string.Empty;
                TextLabel.gameObject.SetActive(dontouch);
            }

            if (Bs) {
                Bs.enabled = false;
            }
        }
    }

    public bool IsSelected {
        get {
            // Selection isn't stored; it is read from whether SelectedPanel is active. It is false
            // with no card, while locked, or without a panel.
            if (card == null) return false;
            if (dontouch) return false;
            if (SelectedPanel != null) {
                return SelectedPanel.gameObject.activeSelf;
            }
            return false;
        }
        set {
            if (dontouch) return;
            bool old = IsSelected;
            if (false == value) {

                // The parent InventoryPanel is looked up fresh here, while the select path uses
                // the one cached in Start. It receives the tag number before the tag is reset to
                // 0.
                InventoryPanel ip = transform.GetComponentInParent<InventoryPanel>();
                if (ip != null) {
                    ip.UpdateSelectedCard(Tag != null ? Tag.Number : 0);
                }

                if (SelectedPanel != null) {
                    SelectedPanel.gameObject.SetActive(false);
                }

                if (Tag != null) {
                    Tag.Number = 0;
                }

                // The sound, the listeners and card.isselected change only on a real change and
                // only when CheckChanged has subscribers. Deselecting an empty slot reads old as
                // false, so this block is skipped.
                if (CheckChanged != null && old != value) {
                    KjSoundMaster.Cancel();
                    CheckChanged(false);
                    card.isselected = false;
                }
            }
            else {
                if (SelectedPanel != null) {
                    SelectedPanel.gameObject.SetActive(true);
                }
                // The tag takes the inventory's SelectedCardCount as read before
                // UpdateUnselectedCard runs.
                if (Tag != null && inventory != null) {
                    Tag.Number = inventory.SelectedCardCount;
                }

                if (inventory != null) {
                    inventory.UpdateUnselectedCard();
                }

                if (CheckChanged != null && old != value) {
                    KjSoundMaster.Decide();
                    CheckChanged(true);
                    card.isselected = true;
                }
            }
        }
    }

    public bool IsFreezed {
        get {
            if (FreezedPanel != null) {
                // DontTouch also shows FreezedPanel, so a locked card reads as frozen, since
                // IsSelected is false while locked.
                return (!IsSelected) && FreezedPanel.gameObject.activeSelf;
            }
            return false;
        }
        set {
            // Writes are ignored for a selected, locked or empty slot. Otherwise the overlay
            // follows the value and the button scale effect takes the opposite.
            if (IsSelected == false && dontouch==false && card != null) {
                if (FreezedPanel != null) {
                    FreezedPanel.gameObject.SetActive(value);
                }

                if (Bs != null) {
                    Bs.enabled = !value;
                }
            }
        }
    }
}
