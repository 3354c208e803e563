/*
 * After a battle with a helper, awards grass (submoney2): 5 for a guest and 10 for a friend. It
 * adds the award to the user's local total and offers a friend invitation. Every path ends in
 * OnNextClick, which plays the Twp tween and, when it finishes, activates the BattleResult screen
 * for two specific quest ids or the BattleResult1 screen for any other quest. Without a helper,
 * Start skips straight to OnNextClick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Prime31;

public class BattleResult2 : MonoBehaviour
{
    public BattleResult1 BattleResult1;
    public BattleResult BattleResult;
    public UITweener Twp;
    public FriendPanel FriendPanel;

    public UILabel GetGrassLabel, UserGrassLabel;
    public GameObject FriendGuest, Friend;

    int getGrass;

    public UILabel TextLabel;


    void Start()
    {
        // Without a helper nothing is awarded and the screen moves on at once.
        if (KjUser.Friend == null) 
        {
            OnNextClick();
            return;
        }

        KjSoundMaster.LoopBGM2();

        if (!KjUser.Friend.IsFriend)
        {
            FriendGuest.SetActive(true);
            Friend.SetActive(false);
            getGrass = 5;
        }
        else
        {
            Friend.SetActive(true);
            FriendGuest.SetActive(false);
            getGrass = 10;
        }
        TextLabel.text = Localization.instance.Get("BATTLE_RESULT_TEXT");
        GetGrassLabel.text = getGrass.ToString();
        FriendPanel.GetComponent<FriendData>().Friend = KjUser.Friend;


        // ケアを終えたのでポケットに加算
        KjUser.User.submoney2 += getGrass;
        // Adds the award locally and shows the total with thousands separators; for example, 12345
        // is shown as 12,345.
        UserGrassLabel.text = KjUser.User.submoney2.ToString("#,0");
    }

    void Update()
    {

    }


    void OnNextClick()
    {
        // The two tween callbacks are added as one-shot delegates, so each one activates its
        // screen once and is then removed.
        if(KjUser.CurrentQuest.quest_id == "qt_500001" || KjUser.CurrentQuest.quest_id == "qt_020001")
        {
            EventDelegate.Add(Twp.onFinished, () =>
            {
                BattleResult.gameObject.SetActive(true);
            }, true);
            Twp.PlayForward();
            KjSoundMaster.Decide();
        }else
        {
            EventDelegate.Add(Twp.onFinished, () =>
            {
                BattleResult1.gameObject.SetActive(true);
            }, true);
            Twp.PlayForward();
            KjSoundMaster.Decide();            
        }     

    }


    public void SendInvitation()
    {
        // 通信中
        CommunicatingPanel.SetPanelActive(true, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
        // The communicating panel stays up until the API callback hides it.
        StartCoroutine(IESendInvitationServer());
    }

    IEnumerator IESendInvitationServer()
    {
        // The request runs as a coroutine on KjUser.instance, and this coroutine waits for it to
        // finish.
        yield return KjUser.instance.StartCoroutine(KjUser.CallAPIRoutine(
            () => NorvaNoServerKJ.SendInvitation(KjUser.Friend.FriendID),
            (string json) =>
            {
                CommunicatingPanel.SetPanelActive(false, CommunicatingPanel.ALPHA_MODE.ALPHA_DEFAULT);
                DebugHelper.Log("SendInvitation() :" + json);
                var dic = json.dictionaryFromJson();

                // On success the flow continues; on failure the numeric error code picks a message
                // for an OK dialog.
                if ((bool)dic["result"])
                {
                    OnNextClick();
                }
                else
                {
                    int errorCode = int.Parse(dic["code"].ToString());
                    DebugHelper.Log(errorCode);
                    KjConfirmDialog dlg = KjConfirmDialog.Show(KjConfirmDialog.DialogMode.OK);
                    dlg.Title = Localization.instance.Get("Common_Dialog_Title");
                    // For each of the five codes handled here, confirming the dialog continues the
                    // flow just as a success would.
                    if (errorCode == (int)ErrorCode.ERROR_CODE_SELF_FRIEND_INVITATION_FULL)
                    {
                        dlg.Content = Localization.instance.Get("BATTLE_RESULT_TEXT1");
                        dlg.Confirmd = () =>
                        {
                            OnNextClick();
                        };
                    }
                    else if (errorCode == (int)ErrorCode.ERROR_CODE_FRIEND_FRIEND_INVITATION_FULL)
                    {
                        dlg.Content = Localization.instance.Get("BATTLE_RESULT_TEXT2");
                        dlg.Confirmd = () =>
                        {
                            OnNextClick();
                        };
                    }
                    else if (errorCode == (int)ErrorCode.ERROR_CODE_FRIEND_NOT_FOUND)
                    {
                        dlg.Content = Localization.instance.Get("BATTLE_RESULT_TEXT3");
                        dlg.Confirmd = () =>
                        {
                            OnNextClick();
                        };
                    }
                    else if (errorCode == (int)ErrorCode.ERROR_CODE_FRIEND_ALREADY_FRIEND)
                    {
                        dlg.Content = Localization.instance.Get("BATTLE_RESULT_TEXT4");
                        dlg.Confirmd = () =>
                        {
                            OnNextClick();
                        };
                    }
                    else if (errorCode == (int)ErrorCode.ERROR_CODE_FRIEND_INVITATION_ALREADY_SENT)
                    {
                        dlg.Content = Localization.instance.Get("BATTLE_RESULT_TEXT5");
                        dlg.Confirmd = () =>
                        {
                            OnNextClick();
                        };
                    }
                }
            }, true));
    }

    /// <summary>
    /// Declining the invitation plays the close sound and continues without a server call.
    /// </summary>
    public void NotInvitation()
    {
        KjSoundMaster.CloseMenu();
        DebugHelper.Log("NotInvitation");
        OnNextClick();
    }

    public void ConfirmIconClick()
    {
        KjSoundMaster.Decide();
        OnNextClick();
    }
}
