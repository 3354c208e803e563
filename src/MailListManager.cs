/*
 * Drives a mailbox screen. On Start it fetches the message list, creates one row per message under
 * mailListParent, and sets the row-count label and the empty notice. GetButtonClick opens a
 * confirm panel whose callbacks start coroutines that receive or delete a single mail. Bulk
 * buttons receive all unread type-1 mails (with or without "cr_" card attachments) or read all
 * unread type-0 mails. Every server step shows CommunicatingPanel, calls KjUser.CallAPIRoutine and
 * hides the panel again. Rows are found again by scanning MailData children, so the children
 * themselves are the shared state, and every row removal ends in Reset to re-grid and restore the
 * scroll position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using Ability;
using Ability.Normal;
using Constants;

public class MailListManager : MonoBehaviour
{
    const int EXTENSION_MAX_COUNT = 10;

    public GameObject mailInfoPrefab;
    public GameObject mailListParent;
    public GameObject confirmPrefab;
    public GameObject cardGetCheckIcon;
    public UILabel noReadMessageLabel;
    public UILabel noMessageLabel;

    /// <summary>
    /// Chooses whether the bulk receive includes card mails. It starts true, is flipped by
    /// CardCheckIconClick, and is read by GiftGetButtonClick both when building the dialog text and
    /// again when OK is pressed.
    /// </summary>
    bool isCardGetCheck = true;
    /// <summary>
    /// Holds the open confirm panel so GetButtonClick opens at most one. Unity's overloaded ==
    /// treats a destroyed object as null, so a new panel can open once this one has been destroyed.
    /// </summary>
    GameObject confirmObject;
    int ExtensionCount;

    public void GetButtonClick(BaseMail mail)
    {
        if (confirmObject == null)
        {
            KjSoundMaster.OpenMenu();
            confirmObject = Instantiate(confirmPrefab) as GameObject;
            PrefabController.SetParent(confirmObject, UICamera.mainCamera.gameObject);
            // Without an attach_id there is no attachment to show, so the panel's Items child is
            // hidden.
            if (string.IsNullOrEmpty(mail.attach_id))
            {
                confirmObject.transform.FindChild("Items").gameObject.SetActive(false);
            }
            var confirm = confirmObject.GetComponent<MailConfirm>();
            confirm.TitleLabel.text = Localization.instance.Get("Mail_Receive");
            confirm.Mail = mail;
            // Receiving only goes to the server while readFlag is 0. An already-read mail just
            // gets an OK dialog whose buttons only play the close sound.
            confirm.confirmed = () => {
                KjSoundMaster.OpenMenu();
                if (mail.readFlag == 0)
                {
                    StartCoroutine(ReadMessageRoutine(mail));
                }
                else
                {
                    KjSoundMaster.OpenMenu();
                    var dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
					dialog.Title = Localization.instance.Get("Common_Dialog_Title");
					dialog.Content = Localization.instance.Get("Mail_AlreadyReadMessage");
                    dialog.Confirmd = () => {
                        KjSoundMaster.CloseMenu();
                    };
                    dialog.Cancelled = () => {
                        KjSoundMaster.CloseMenu();
                    };
                }
            };
            // Deletion needs a second OK/Cancel confirmation, and only OK starts DeleteMailRoutine
            // with this mail's message_id.
            confirm.deleted = () => {
                KjSoundMaster.OpenMenu();
                var dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
                dialog.Title = Localization.instance.Get("Common_Dialog_Title");
                dialog.Content = Localization.instance.Get("Mail_Delete");
                dialog.Confirmd = () => {
                    StartCoroutine(DeleteMailRoutine(mail.message_id));
                };
                dialog.Cancelled = () => {
                    KjSoundMaster.CloseMenu();
                };
            }; ;
        }
    }

    void Start()
    {
        StartCoroutine(GetMessageListRoutine());
        // The check icon starts shown to match isCardGetCheck's initial true value.
        cardGetCheckIcon.SetActive(true);
        noMessageLabel.gameObject.SetActive(false);
    }

	/// <summary>
	/// Refreshes the list view after rows change. The label gets the row count, with inactive and
	/// read rows included, and the empty notice shows only at zero rows. With rows present it asks
	/// the UIGrid to reposition on its next update and then scrolls so index current sits at
	/// current/rowCount of the range, capped at 1. For example, current 4 of 9 rows gives about
	/// 0.44, and 0 gives the top.
	/// </summary>
	void Reset(int current)
    {
        var mails = GetComponentsInChildren<MailData>(true);
        noReadMessageLabel.text = String.Format(Localization.instance.Get("Mail_NoReadMessage"), mails.Length);
        noMessageLabel.gameObject.SetActive(mails.Length == 0);
        // Skipping the scroll at zero rows also avoids dividing by a zero row count.
        if (mails.Length > 0)
        {
            var grid = GetComponentInChildren<UIGrid>();
            grid.repositionNow = true;
            grid.onReposition = () =>
            {
                var scrollView = GetComponentInChildren<UIScrollView>();
                scrollView.relativePositionOnReset = new Vector2(0f, Mathf.Min(1f, (float)current / (float)mails.Length));
                scrollView.ResetPosition();
            };
        }
    }

    /// <summary>
    /// Fetches the message list and builds rows in server order, each named Mail_&lt;index&gt; and
    /// holding its BaseMail. Each row is wired to the list's UIScrollView so that dragging a row
    /// scrolls the list, and Reset(0) then starts the view at the top.
    /// </summary>
    IEnumerator GetMessageListRoutine()
    {
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
        yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(NorvaNoServerKJ.GetMessageList, json =>
        {
			DebugHelper.Log("GetMessageList() : " + json);
            var messages = BaseMail.JsonToList(json);
            for (int order = 0; order < messages.Count; order++)
            {
                var row = Instantiate(mailInfoPrefab) as GameObject;
                PrefabController.SetParent(row, mailListParent);
                row.name = "Mail_" + order;
                row.GetComponent<UIDragScrollView>().scrollView = gameObject.GetComponentInChildren<UIScrollView>();
                row.GetComponent<MailData>().BaseMail = messages[order];
            }
            Reset(0);
        }, true));
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }

    /// <summary>
    /// Opens the shop on the card box extension tab; it is the OK handler of the card-box-full
    /// dialogs.
    /// </summary>
    void CreateExtensionShop()
    {
        ShopController.CreateShop(UICamera.mainCamera.gameObject, TabMode.CARDBOX_EXTENSION, new Vector3(0f, 0f));
    }

    /// <summary>
    /// Receives one mail. For a "cr_" attachment the owned card list is loaded if needed, and a
    /// full box stops it with a dialog and no server call. Otherwise the mail is marked read on the
    /// server and ReadMail updates the rows. After that, the card list is reloaded for card
    /// attachments and the user data via LoadRoutine for every other mail.
    /// </summary>
    IEnumerator ReadMessageRoutine(BaseMail mail)
    {
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
        if(!string.IsNullOrEmpty(mail.attach_id))
        {
            if (mail.attach_id.StartsWith("cr_", StringComparison.Ordinal))
            {
                if (!KjUser.OwnCardInited)
                {
                    yield return StartCoroutine(KjUser.GetUserCardListRoutine());
                }
                // One more card must still fit, hence >=. With max_cards 100, owning 99 lets the
                // read proceed, while owning 100 stops it.
                if (KjUser.OwnCards.Count >= KjUser.User.max_cards)
                {
					// The busy panel is hidden before the dialog appears, and the routine still
					// falls through to the final hide.
					CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
					// When isCardBoxExtension is true only an OK dialog appears; otherwise it is
					// OK/Cancel, with OK opening the extension shop. The 1 in the text is the
					// number of cards this single mail would add.
					if (KjUser.isCardBoxExtension())
                    {
						var dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
						dialog.Title = Localization.instance.Get("Common_Dialog_Title");
						dialog.Content = Localization.instance.Get("Mail_Text1") + "1" + Localization.instance.Get("Mail_Text2");
                    }
                    else
                    {
						var dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
						dialog.Title = Localization.instance.Get("Common_Dialog_Title");
                        dialog.Content = Localization.instance.Get("Mail_Text1") + 1 + Localization.instance.Get("Mail_Text2") + Localization.instance.Get("Common_CardBoxExtension");
                        dialog.Confirmd = CreateExtensionShop;
                    }
                }
                else
                {
                    // ReadMail runs inside the response callback, so the rows are updated before
                    // the card list reload starts.
                    yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.ReadMessage(mail.message_id), json =>
                    {
						DebugHelper.Log("ReadMessage() : " + json);
                        ReadMail(mail.message_id);
                    }, true));
                    yield return StartCoroutine(KjUser.GetUserCardListRoutine());
                }
            }
            else
            {
                yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.ReadMessage(mail.message_id), json =>
                {
					DebugHelper.Log("ReadMessage() : " + json);
                    ReadMail(mail.message_id);
                }, true));
                yield return StartCoroutine(KjUser.LoadRoutine());
            }
        }
        else
        {
            yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.ReadMessage(mail.message_id), json =>
            {
                DebugHelper.Log("ReadMessage() : " + json);
                ReadMail(mail.message_id);
            }, true));
            yield return StartCoroutine(KjUser.LoadRoutine());
        }
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }

    /// <summary>
    /// The response callback removes the row through DeleteMail, and user data is reloaded
    /// afterwards.
    /// </summary>
    IEnumerator DeleteMailRoutine(int id)
    {
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
        yield return StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.DeleteMessage(id), json =>
        {
			DebugHelper.Log("DeleteMessage() :" + json);
            DeleteMail(id);
        }, true));
        yield return StartCoroutine(KjUser.LoadRoutine());
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }

    /// <summary>
    /// Deletes several mails in one request. An empty list skips the server call but still reloads
    /// user data and toggles the busy panel, which is what happens after GetAllMailRoutine, whose
    /// type-0 mails produce no ids.
    /// </summary>
    IEnumerator DeleteMailsRoutine(List<int> ids)
	{
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
        if (ids.Count > 0)
        {
            yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.DeleteMessages(ids.ToArray()), json =>
            {
				DebugHelper.Log("DeleteMessages() :" + json);
                DeleteMails(ids);
            }, true));
        }
        yield return StartCoroutine(KjUser.LoadRoutine());
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }

	void finishRoutine()
	{
		DebugHelper.Log ("Come on");
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }
	
    /// <summary>
    /// Marks every row with this message_id read, then hands the type-1 ones to DeleteMailsRoutine,
    /// so a read type-1 mail is deleted from the server and the list. That deletion is started as a
    /// separate coroutine and is not awaited here.
    /// </summary>
    void ReadMail(int id)
    {
        var mails = GetComponentsInChildren<MailData>(true);
        var rows = mails.Where(m => m.BaseMail.message_id == id).ToList();
        rows.ForEach(row => row.ReadFinish());
        StartCoroutine(DeleteMailsRoutine(rows.Where(row => row.BaseMail.message_type == 1).Select(row => row.BaseMail.message_id).ToList()));
    }

    /// <summary>
    /// List form of ReadMail with the same type-1 deletion rule.
    /// </summary>
    void ReadMails(List<int> ids)
    {
        var mails = GetComponentsInChildren<MailData>(true);
        var rows = mails.Where(m => ids.Contains(m.BaseMail.message_id)).ToList();
        rows.ForEach(row => row.ReadFinish());
        StartCoroutine(DeleteMailsRoutine(rows.Where(row => row.BaseMail.message_type == 1).Select(row => row.BaseMail.message_id).ToList()));
    }

    void DeleteMails(List<int> ids)
    {
        var mails = GetComponentsInChildren<MailData>(true).ToList();
        var rows = mails.Where(m => ids.Contains(m.BaseMail.message_id)).ToList();
        if (rows.Count > 0)
        {
            // The first removed row's index, moved one further unless it is 0, becomes the scroll
            // anchor. For example, removing row 3 of 10 passes 4 to Reset, which then sees 9 rows.
            int current = mails.IndexOf(rows[0]);
            if (current > 0) ++current;
            // DestroyImmediate removes the rows at once, so Reset's child scan in the same frame
            // no longer counts them, which a deferred Destroy would not do.
            rows.ForEach(row => DestroyImmediate(row.gameObject));
            Reset(current);
        }
    }

    /// <summary>
    /// Single-id form of DeleteMails with the same anchor rule.
    /// </summary>
    void DeleteMail(int id)
    {
        var mails = GetComponentsInChildren<MailData>(true).ToList();
        var rows = mails.Where(m => m.BaseMail.message_id == id).ToList();
        if (rows.Count > 0)
        {
            int current = mails.IndexOf(rows[0]);
            if (current > 0) ++current;
            rows.ForEach(row => DestroyImmediate(row.gameObject));
            Reset(current);
        }
    }

    void CardCheckIconClick()
    {
        // XOR with true flips the flag. Unchecking plays the open sound and checking plays the
        // close sound.
        isCardGetCheck = isCardGetCheck ^ true;
        if (!isCardGetCheck)
        {
            cardGetCheckIcon.SetActive(false);
            KjSoundMaster.OpenMenu();
        }
        else
        {
            cardGetCheckIcon.SetActive(true);
            KjSoundMaster.CloseMenu();
        }
    }

    /// <summary>
    /// The dialog text follows isCardGetCheck now, but the routine choice reads it again when OK is
    /// pressed. Card attachments are therefore taken only if the box is checked at that moment.
    /// </summary>
    void GiftGetButtonClick()
    {
        CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		var dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
		dialog.Title = Localization.instance.Get("Common_Dialog_Title");
        dialog.Content = Localization.instance.Get(isCardGetCheck ? "Mail_AllGetButton_Text1" : "Mail_AllGetButton_Text3");
        dialog.Confirmd = () => {
            if (isCardGetCheck)
            {
                StartCoroutine(GetAllGiftAndCardRoutine());
            }
            else
            {
                StartCoroutine(GetAllGiftRoutine());
            }
        };
    }

    /// <summary>
    /// Asks for confirmation before GetAllMailRoutine reads all unread type-0 mails.
    /// </summary>
    void ManagementGetButtonClick()
    {
        CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
		var dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
		dialog.Title = Localization.instance.Get("Common_Dialog_Title");
        dialog.Content = Localization.instance.Get("Mail_AllGetButton_Text2");
        dialog.Confirmd = () => {
            StartCoroutine(GetAllMailRoutine());
        };
    }

    /// <summary>
    /// Receives every unread type-1 mail, cards included, only if all their cards fit. With
    /// max_cards 100 and 98 owned, 2 card mails pass (100 is not over 100), while 3 get the
    /// full-box dialogs showing that count. When no mail qualifies nothing is sent. Otherwise
    /// ReadMails marks the rows and, since all are type 1, deletes them, and the card list is
    /// reloaded.
    /// </summary>
    IEnumerator GetAllGiftAndCardRoutine()
    {
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
        if (!KjUser.OwnCardInited)
        {
            yield return StartCoroutine(KjUser.GetUserCardListRoutine());
        }
        var mails = GetComponentsInChildren<MailData>(true).Select(m => m.BaseMail)
                    .Where(m => m.readFlag == 0 && m.message_type == 1).ToList();
        var cardmails = mails.Where(m => m.attach_id.StartsWith("cr_", StringComparison.Ordinal)).ToList();
        if (KjUser.OwnCards.Count + cardmails.Count > KjUser.User.max_cards)
        {
            CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
            if (KjUser.isCardBoxExtension())
            {
				var dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
				dialog.Title = Localization.instance.Get("Common_Dialog_Title");
                dialog.Content = Localization.instance.Get("Mail_Text1") + cardmails.Count + Localization.instance.Get("Mail_Text2");
            }
            else
            {
				var dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OKCancel);
				dialog.Title = Localization.instance.Get("Common_Dialog_Title");
                dialog.Content = Localization.instance.Get("Mail_Text1") + cardmails.Count + Localization.instance.Get("Mail_Text2") + Localization.instance.Get("Common_CardBoxExtension");
                dialog.Confirmd = CreateExtensionShop;
            }
        }
        else
        {
            var ids = mails.Select(mail => mail.message_id).ToList();
            if (ids.Count != 0)
            {
                yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.ReadMessage(ids.ToArray()), json =>
                {
					DebugHelper.Log("ReadMessage(): " + json);
                }, true));
                ReadMails(ids);
                yield return StartCoroutine(KjUser.GetUserCardListRoutine());
            }
        }
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }

    /// <summary>
    /// Receives unread type-1 mails without "cr_" attachments, so no card box check is needed. With
    /// none, NoReadMessage reports it, hides the busy panel and the routine stops. Read mails go
    /// straight to DeleteMailsRoutine, which removes their rows without calling ReadFinish.
    /// </summary>
    IEnumerator GetAllGiftRoutine()
    {
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
        if (!KjUser.OwnCardInited)
        {
            yield return StartCoroutine(KjUser.GetUserCardListRoutine());
        }
        var mails = GetComponentsInChildren<MailData>(true).Select(m => m.BaseMail)
                    .Where(m => m.readFlag == 0 && m.message_type == 1 && !m.attach_id.StartsWith("cr_", StringComparison.Ordinal)).ToList();
        if (!mails.Any())
        {
            NoReadMessage();
            yield break;
        }
        var ids = mails.Select(m => m.message_id).ToArray();
        yield return MonoSingleton<KjUser>.instance.StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.ReadMessage(ids), json =>
        {
			DebugHelper.Log("ReadMessage() :" + json);
        }, true));
        yield return StartCoroutine(DeleteMailsRoutine(ids.ToList()));
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }

    /// <summary>
    /// Reads all unread type-0 mails. ReadMails marks their rows read and keeps them, since none
    /// are type 1.
    /// </summary>
    IEnumerator GetAllMailRoutine()
    {
		CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
        if (!KjUser.OwnCardInited)
        {
            yield return StartCoroutine(KjUser.GetUserCardListRoutine());
        }
        var mails = GetComponentsInChildren<MailData>(true).Select(m => m.BaseMail)
                    .Where(m => m.readFlag == 0 && m.message_type == 0).ToList();
        if (!mails.Any())
        {
            NoReadMessage();
            yield break;
        }
        yield return StartCoroutine(KjUser.CallAPIRoutine(() => NorvaNoServerKJ.ReadMessage(mails.Select(m => m.message_id).ToArray()), json =>
        {
			DebugHelper.Log("ReadMessage():" + json);
        }, true));
        ReadMails(mails.Select(m => m.message_id).ToList());
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
    }

    /// <summary>
    /// Reports that nothing is unread by formatting the same message as the row-count label with 0.
    /// </summary>
    void NoReadMessage()
    {
		CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
        var dialog = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
		dialog.Title = Localization.instance.Get("Common_Dialog_Title");
        dialog.Content = String.Format(Localization.instance.Get("Mail_NoReadMessage"), 0);
    }
}
