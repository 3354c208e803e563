/*
 * Fills the player info panel with the leader card icon of the user or a friend, a player label
 * with a colored circle, and an attack range label. RefreshDisplay runs on Start and can be called
 * from outside. It finds PlayerCharacteristics and AttackController with FindObjectOfType, so both
 * must exist in the scene. The circle and label outline fade to the new color over 0.2 s, and
 * during the Game phase the label's tweeners replay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfosUI : MonoBehaviour
{

	public UISprite CircleSprite;
	public UILabel PlayerLabel;
	public UILabel AttackLabel;

    public UISprite CardBG0;
    public UISprite CardIcon;

    void Start()
    {
        RefreshDisplay();
    }

    IEnumerator colorLerp(Color from, Color to)
    {
        float time = 0;
        float maxTimer = 0.2f;

        while (time < maxTimer)
        {
            // Time accumulates per frame; the last step can pass 0.2, which Color.Lerp clamps.
            time += Time.deltaTime;
            CircleSprite.color = Color.Lerp(from, to, time / maxTimer);
            PlayerLabel.effectColor = Color.Lerp(from, to, time / maxTimer);
            yield return new WaitForEndOfFrame();
        }

        // The exact target color is set after the loop, so the fade always ends on it.
        CircleSprite.color = to;
        PlayerLabel.effectColor = to;
    }

    void refreshCard(bool isFriend)
    {
        // The card comes from the friend or the user depending on isFriend; with no leader card
        // the icons keep their previous sprites.
        BaseCard leaderCard = (isFriend) ? (KjUser.Friend.LeaderCard) : (KjUser.User.LeaderCard);

        if (leaderCard == null)
        {
            return;
        }

        // アイコン変更
        string iconSprite_;
        string iconBGSprite_;
        string rarityPin_;
        // Only the background name is used; the icon comes straight from the card's atlas and
        // image.
        CardDetail.GetCardSpritenames(leaderCard,false, out iconSprite_, out iconBGSprite_, out rarityPin_);

        CardBG0.spriteName = iconBGSprite_;

        CardIcon.atlas = leaderCard.Atlas;
        CardIcon.spriteName = leaderCard.image;
    }

	void refreshUser()
	{
		var characInfos = FindObjectOfType<PlayerCharacteristics>();
		
		bool isFriend = characInfos.IsFriendCharac;

        refreshCard(isFriend);

		Color newColor = Color.white;
		if (isFriend)
		{
			PlayerLabel.text = Localization.instance.Get("BattleScreen_InfoWindow_Friend");
			newColor = new Color(0.88235295f, 0.50980395f, 0.11764706f);
		}
		else
		{
			PlayerLabel.text = Localization.instance.Get("BattleScreen_InfoWindow_User");
			newColor = new Color(0, 0.8235294f, 0.5882353f);
		}

		// Any running fade is stopped first so two fades do not fight; the new fade starts from
		// the circle's current, possibly mid-fade, color.
		StopAllCoroutines();
		StartCoroutine(colorLerp(CircleSprite.color, newColor));

		// The label's tweeners are reset and replayed only in the Game phase.
		if (PhaseManager.GetInstance.GetCurrentPhase() == PhaseManager.Phases.Game)
		{
			//Play the tweeners
			var tweeners = PlayerLabel.GetComponentsInChildren<UITweener>();
			foreach(var tweener in tweeners)
			{
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
		}
	}

	void refreshAttack()
	{
		var controller = FindObjectOfType<AttackController>();
		var curStyle = controller.CurrentStyle;

		// If the style matches no case, the key stays empty and the outline color stays black.
		string localKey = string.Empty;
		Color attackLabelColor = Color.black;

		switch (curStyle)
		{
		case AttackController.AttackStyle.NEAR:
			localKey = "BattleScreen_InfoWindow_ShortRange";
			attackLabelColor = new Color(0.5019608f, 0.07450981f, 0.20392157f);
			break;
		case AttackController.AttackStyle.RANGED:
			localKey = "BattleScreen_InfoWindow_MiddleRange";
			attackLabelColor = new Color(0.43137255f, 0.0f, 0.5254902f);
			break;
		case AttackController.AttackStyle.SEPARATED:
			localKey = "BattleScreen_InfoWindow_LongRange";
			attackLabelColor = new Color(0, 0.2549019753932953f, 0.7411764860153198f);
			break;
		}

		AttackLabel.text = Localization.instance.Get(localKey);
		AttackLabel.effectColor = attackLabelColor;
	}

	public void RefreshDisplay()
	{
		refreshUser();
		refreshAttack();
	}

}
