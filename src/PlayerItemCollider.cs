/*
 * Picks up items the player touches: on entering a trigger on layer 18 it reports the item to the
 * QuestWatcher, disables the item, plays the pickup sound and then asks PlayerItemController to
 * apply it. Nothing is picked up while the player is dead.
 */
using UnityEngine;
using System;

public class PlayerItemCollider : MonoBehaviour
{
    /// <summary>
    /// Base duration in seconds for timed items, before card bonuses.
    /// </summary>
    public float ItemUseTimer=5;
    PlayerItemController playerItemController;
    InvincibilityController invincibilityController;
    PlayerController playerController;
    PlayerDeathController deathController;
	// Use this for initialization
	void Start ()
    {
        playerItemController = GetComponent<PlayerItemController>();
        invincibilityController = GetComponent<InvincibilityController>();
        playerController = GetComponent<PlayerController>();
        deathController = GetComponent<PlayerDeathController>();
	}
    void OnTriggerEnter(Collider other)
    {
        if (deathController.IsDead)
            return;        
        if (other.gameObject.layer == 18)
        {
            Item item = other.gameObject.GetComponent<Item>();
            Common.MonoSingleton<QuestWatcher>.instance.AddItemCount(item);
            other.gameObject.GetComponent<Item>().Disable();
            Common.SoundMaster.PlaySound("SE/se_027_Get_Other");


            touchItems(item);
        }

    }

    void touchItems(Item item)
    {
        // Also checks the shared static flag, which any death controller instance can set.
        if (PlayerDeathController.IsPlayerDead)
            return;

        DebugHelper.Log(item.name + " " + item.Type );
        // The duration is the base timer stretched by a per-item card bonus, e.g. 5 s with a bonus
        // of 0.4 gives 7 s.
        float timer = ItemUseTimer + (ItemUseTimer * BattleCardManager.GetBonusDurationFromId(item.GetItemId()));
        switch (item.Type)
        {
            // Cure and Bomb act at once, so they get a zero duration; element values not listed
            // here do nothing.
            case Item.ItemElement.Cure:
                playerItemController.StartItem(Item.ItemElement.Cure, 0f);
                break;
            case Item.ItemElement.SpeedDown:
                playerItemController.StartItem(Item.ItemElement.SpeedDown,timer);
                break;
            case Item.ItemElement.SpeedUp:
                playerItemController.StartItem(Item.ItemElement.SpeedUp, timer);
                break;
            case Item.ItemElement.Invincible:
                playerItemController.StartItem(Item.ItemElement.Invincible, timer);
                break;
            case Item.ItemElement.AttackUp:

                playerItemController.StartItem(Item.ItemElement.AttackUp, timer);
                break;

            case Item.ItemElement.Flying:
                playerItemController.StartItem(Item.ItemElement.Flying, timer);
                break;

            case Item.ItemElement.EnableBlock:
                playerItemController.StartItem(Item.ItemElement.EnableBlock, timer);

                break;
            case Item.ItemElement.Bomb:
                playerItemController.StartItem(Item.ItemElement.Bomb, 0f);
                break;
            case Item.ItemElement.Magnet:

                playerItemController.StartItem(Item.ItemElement.Magnet, timer);
                break;

        }
    }
}
