/*
 * Handles the player's trigger contacts. Obstacle contacts on layer 16 go to touchObstacle, which
 * applies damage, a hit animation and a blink invincibility unless either invincibility flag is
 * set. The obstacle is killed either way. Pickups on layer 23 are resolved through the collider's
 * parent object as a Coin or a Card. Each pickup is handed to DropManager, the UI counter is
 * refreshed, and the pickup is force-killed. Contacts are ignored once the player is dead.
 */
using UnityEngine;
using BulletXNA.BulletCollision;
using Common;

// Handles receiving damages from obstacles, and picking up drops
public class PlayerObstacleCollider : MonoBehaviour
{
	public	float		ObstacleDamageFactor = 1.0f;
	/// <summary>
	/// Duration passed to InvincibilityController after each damaging hit, in the same units that
	/// controller's SetInvincible expects.
	/// </summary>
	public	float		InvincibleTime = 2f;
	public	int			HPValueToSub = 2;
	public	bool		IsObstacleInvincible = false;

	PlayerAnimationController animController;
	InvincibilityController invincibilityController;
	Characteristics	characteristics;
	
	private void Awake ()
	{
		characteristics = GetComponent<Characteristics>();
		
		invincibilityController = GetComponent<InvincibilityController>();
		animController = GetComponent<PlayerAnimationController>();
	}
	
	/// <summary>
	/// The obstacle is always force-killed at the end, even when no damage was dealt because the
	/// player was invincible.
	/// </summary>
	private void touchObstacle( GameObject obstacle )
	{
		if( invincibilityController.IsInvicible == false && IsObstacleInvincible == false )
		{
			SoundMaster.PlaySound("SE/se_006");
			animController.PlayAnim(PlayerAnimationController.AnimationStates.Hit, 0.2f);
			
			// Damage is the obstacle's STR scaled by ObstacleDamageFactor and rounded up. The card
			// buff then removes a rounded-up share. Example: STR 10 and factor 1 give 10; a 0.25
			// buff removes ceil(2.5) = 3, leaving 7.
			int damages = Mathf.CeilToInt(obstacle.GetComponent<Characteristics>().STR * ObstacleDamageFactor);
			
			// Apply defense card buff
			float defBuffAgainstObs = BattleCardManager.GetBonusRate( BattleCardManager.CardTarget.DefUpAgainstObstacles );
			damages -= Mathf.CeilToInt( damages * defBuffAgainstObs );
			// Clamps to zero so a bonus rate above 1 cannot turn the hit into healing.
			damages = Mathf.Max( damages, 0 );
			
			characteristics.SubHP(damages, false, true);
			invincibilityController.SetInvincible(InvincibleTime, InvincibilityController.InvincibleFeedbacks.Blink);
		}
		
		obstacle.GetComponent<ObstacleDeathController>().ForceDeath(false);
	}

	private void OnTriggerEnter( Collider other)
	{
		if( PlayerDeathController.IsPlayerDead )
			return;

		if( other.gameObject.layer == 16 )
		{
			touchObstacle(other.gameObject);
		}
		else if( other.gameObject.layer == 23 )
		{
			// The collider sits on a child, so the Coin or Card component is looked up on its
			// parent. The collider must have a parent.
			GameObject dropObject = other.transform.parent.gameObject;			
			
			Coin	coin = dropObject.GetComponent<Coin>();
			Card	card = dropObject.GetComponent<Card>();
			
			if (coin != null)
			{
				// A disabled coin has already been collected or is inactive, so the contact is
				// ignored.
				if (!coin.enabled) return;
				
				UITextPopUpManager.GetInstance.GenerateTextPopup (UITextPopUpManager.TextType.Coin, "+" + coin.Rate, dropObject.transform);			
				DropManager.instance.AddMoney(coin);
				UIManager.GetInstance.SetCoinAquiredCount( DropManager.instance.CoinObtained );
				SoundMaster.PlaySound("SE/se_025_Get_Gold");
				
				coin.ForceDeath();
			}
			else if (card != null)
			{
				GameObject	fx = Instantiate(ResourceLoader.GetInstance.FXCardGet, UITextPopUpManager.GetNGUIPos (dropObject.transform.position), Quaternion.identity) as GameObject;
				fx.GetComponent<CardFX>().From = UITextPopUpManager.GetNGUIPos (dropObject.transform.position);
				
				DropManager.instance.AddCard(card);
				UIManager.GetInstance.SetCardAquiredCount( DropManager.instance.GetCardReceivedCount() );
				SoundMaster.PlaySound("SE/se_025_Get_Gold");
				
				card.ForceDeath();
			}
		}
	}
}
