/*
 * Runs the player's item effects. StartItem applies an element at once: it changes stats such as
 * SpeedFactor or the damage bonus ratio, sets the matching is* flag and timer, shows a text pop-up
 * and starts the UI and particle feedback. Update then counts each active timer down by the frame
 * time; when a timer reaches zero it undoes the stat change, clears the flag and calls StopEffect.
 * Looping particles are kept per element in CurrentItemEffects, so a repeated pickup refreshes the
 * effect without spawning a second copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerItemController : MonoBehaviour
{
    public Transform Parent;
    /// <summary>
    /// Added to the damage bonus ratio while AttackUp is active and subtracted again when it
    /// expires.
    /// </summary>
    public float AttackRatioToAdd = 0.25f;

    public float SpeedUpValue = 1.25f;
    /// <summary>
    /// Both values are added to SpeedFactor on start and subtracted on expiry, so the factor
    /// returns to its old value; e.g. 1.0 becomes 0.75 during a slow-down and 1.0 again after it.
    /// </summary>
    public float SpeedDownValue = -0.25f;
    float AtkUpTimer;
    float SpeedUpTimer;
    float SpeedDownTimer;
    float InvincibilityTimer;
    float BlockTimer;
    float MagnetTimer;
    float FlyingTimer;

    Characteristics characteristics;
    PlayerController playerController;
    PlayerDeathController deathController;
    PlayerAnimationController animController;
    /// <summary>
    /// Lets the block warning blink start once per EnableBlock pickup; EnebleBlock clears it.
    /// </summary>
    bool BlockBlinking;


    [System.Serializable]
    public class ItemEffect
    {
        public Item.ItemElement Element = Item.ItemElement.AttackUp;
        public GameObject FXPrefab;
        public bool IsOneShot;
        public bool AttachFXToPlayer=true;
    }
    public List<ItemEffect> ItemEffects = new List<ItemEffect>();

    public bool isCure { get; private set; }

    public bool isSpeedUp { get; private set; }

    public bool isSpeedDown { get; private set; }

    public bool isInvincible { get; private set; }

    public bool isAttackUp { get; private set; }

    public bool isEnableBlock { get; private set; }

    public bool isBomb { get; private set; }
    public bool isMagnet { get; private set; }
    public bool isFlying { get; private set; }
    public Item.ItemElement element { get; private set; }

    Dictionary<Item.ItemElement, GameObject> CurrentItemEffects = new Dictionary<Item.ItemElement, GameObject>();

    void Start()
    {
        characteristics = GetComponent<Characteristics>();
        playerController = GetComponent<PlayerController>();
        deathController = GetComponent<PlayerDeathController>();
        animController = GetComponent<PlayerAnimationController>();
        foreach (ItemEffect effect in ItemEffects)
        {
            ResourceLoader.UploadObjectToVRAM(effect.FXPrefab);
        }
    }

    /// <summary>
    /// Zeroing these timers makes the checks in Update end each of those effects on the same frame
    /// and revert their stat changes.
    /// </summary>
    public void ResetAllEffect()
    {
        AtkUpTimer = 0.0f;
        SpeedUpTimer = 0.0f;
        SpeedDownTimer = 0.0f;
        InvincibilityTimer = 0.0f;
        BlockTimer = 0.0f;
        MagnetTimer = 0.0f;
    }

	void Update ()
    {
        if (deathController.IsDead)
            ResetAllEffect();

        if (isAttackUp)
        {
            AtkUpTimer -= Time.deltaTime;
            if (AtkUpTimer <= 0.0f)
            {
                isAttackUp = false;
                characteristics.SubDamageBonusRatio(AttackRatioToAdd);
                StopEffect(Item.ItemElement.AttackUp);
            }
        }
        if (isSpeedUp)
        {
            SpeedUpTimer -= Time.deltaTime;
            // Run speed is sent again every frame; when a slow-down is also active, its block
            // below runs later and leaves Slow.
            animController.SetRunSpeed(PlayerAnimationController.RunSpeed.Fast);
            if (SpeedUpTimer <= 0.0f)
            {
                animController.SetRunSpeed(PlayerAnimationController.RunSpeed.Normal);
                isSpeedUp = false;
                playerController.SpeedFactor -= SpeedUpValue;
                StopEffect(Item.ItemElement.SpeedUp);
            }
        }
        if (isSpeedDown)
        {
            SpeedDownTimer -= Time.deltaTime;
            animController.SetRunSpeed(PlayerAnimationController.RunSpeed.Slow);
            if (SpeedDownTimer <= 0.0f)
            {
                animController.SetRunSpeed(PlayerAnimationController.RunSpeed.Normal);
                isSpeedDown = false;
                playerController.SpeedFactor -= SpeedDownValue;
                StopEffect(Item.ItemElement.SpeedDown);
            }
        }
        if (isEnableBlock)
        {
            BlockTimer -= Time.deltaTime;
            // Blinking starts once the remaining time drops to 4 s; a duration of 4 s or less
            // starts it on the first frame.
            if (BlockTimer <= 4.0f && !BlockBlinking)
            {
                BlockBlinking = true;
                LevelBuilderFromFile.GetInstance.SetMagicFillerBlinking();
            }
            if (BlockTimer <= 0.0f)
            {
                isEnableBlock = false;
                StageTheme.FillBlockEnabled = false;
                StopEffect(Item.ItemElement.EnableBlock);
            }
        }
        if (isMagnet)
        {
            MagnetTimer -= Time.deltaTime;
            UpdateMagnet();
            if (MagnetTimer <= 0.0f)
            {
                isMagnet = false;
                StopEffect(Item.ItemElement.Magnet);
            }
        }
        if (isFlying)
        {
            FlyingTimer -= Time.deltaTime;
            if (FlyingTimer <= 0.0f)
            {
                isFlying = false;
                // Turning AllowLongJump off ends the glide granted by the Flying pickup.
                GetComponent<JumpController>().AllowLongJump = false;
                StopEffect(Item.ItemElement.Flying);
            }
        }
        if (isInvincible)
        {
            InvincibilityTimer -= Time.deltaTime;
            if (InvincibilityTimer <= 0.0f)
            {
                isInvincible = false;
                GetComponent<InvincibilityController>().StopAllEffect();
                StopEffect(Item.ItemElement.Invincible);
            }
        }

        // A magnet card pulls drops every frame even without the item; while the item is active,
        // UpdateMagnet has already run above.
        if (!isMagnet && BattleCardManager.GetCardCount(BattleCardManager.CardTarget.MagnetEffect) > 0)
        {
            UpdateMagnet();
        }

	}

    /// <summary>
    /// duration is in seconds and is ignored by Cure and Bomb; fromSkill suppresses the text pop-up
    /// for Cure, SpeedUp, Bomb and Magnet, and for SpeedUp it also skips the particle and UI start.
    /// </summary>
    public void StartItem(Item.ItemElement itemElement,float duration=0,bool fromSkill=false)
    {
        bool changed = false;
        switch (itemElement)
        {
            case Item.ItemElement.Cure:
                CurePlayerHP(duration);
                StartEffect(Item.ItemElement.Cure);
                if (!fromSkill)
                {
                    SetEffText(Localization.instance.Get("BattleScreen_Item_Cure"));
                }
                break;

            case Item.ItemElement.SpeedUp:
                changed = ChangeSpeedFactor(SpeedUpValue, duration, true);
                if (!fromSkill)
                {
                    SetEffText(Localization.instance.Get("BattleScreen_Item_SpeedUp"));
                    if (changed)
                    {
                        StartEffect(Item.ItemElement.SpeedUp);
                    }
                }
                break;

            case Item.ItemElement.SpeedDown:
                changed = ChangeSpeedFactor(SpeedDownValue, duration, false);
                SetEffText(Localization.instance.Get("BattleScreen_Item_SpeedDown"));
                if (changed)
                {
                    StartEffect(Item.ItemElement.SpeedDown);
                }
                break;
            case Item.ItemElement.Invincible:
                Invincible(duration);
                SetEffText(Localization.instance.Get("BattleScreen_Item_Invincible"));
                StartEffect(Item.ItemElement.Invincible);
                break;

            case Item.ItemElement.AttackUp:
                PowerUpPlayerAttack(duration);
                SetEffText(Localization.instance.Get("BattleScreen_Item_AtkUp"));
                StartEffect(Item.ItemElement.AttackUp);
                break;
            case Item.ItemElement.Flying:
                // Holding the jump glides down slowly while it lasts.
                isFlying = true;
                // Unlike Invincible and Magnet, a new pickup replaces the remaining time even if
                // it is shorter.
                FlyingTimer = duration;
                GetComponent<JumpController>().AllowLongJump = true;
                SetEffText(Localization.instance.Get("BattleScreen_Item_Flying"));
                StartEffect(Item.ItemElement.Flying);
                break;
            case Item.ItemElement.EnableBlock:
                EnebleBlock(duration);
                SetEffText(Localization.instance.Get("BattleScreen_Item_EnableBlock"));
                StartEffect(Item.ItemElement.EnableBlock);
                break;
            case Item.ItemElement.Bomb:
                EnemyDie();
                if (!fromSkill)
                {
                    SetEffText(Localization.instance.Get("BattleScreen_Item_Bomb"));
                }
                break;
            case Item.ItemElement.Magnet:
                Magnet(duration);
                if (!fromSkill)
                {
                    SetEffText(Localization.instance.Get("BattleScreen_Item_Magnet"));
                }
                // When the magnet comes from a skill, its particles still spawn but the UI
                // indicator is skipped.
                StartEffect(Item.ItemElement.Magnet, !fromSkill);
                break;

        }
    }

    /// <summary>
    /// Returns true only when this call newly applied a speed change; refreshing an active change
    /// or cancelling one returns false, so callers skip the start effect.
    /// </summary>
    bool ChangeSpeedFactor(float speed, float duration, bool isSpeedUpEffect)
    {
        bool changed = false;
        if (isSpeedUpEffect)
        {
            if (!isSpeedUp)
            {
                changed = true;
                isSpeedUp = true;
                playerController.SpeedFactor += speed;
            }
            SpeedUpTimer = duration;
            // Zeroing the slow-down timer makes an active slow-down expire on the next Update and
            // undo its -0.25, so the two combine correctly: 1.0 + (-0.25) + 1.25 = 2.0, then 2.25
            // afterwards.
            SpeedDownTimer = 0f;
        }
        else
        {
            if (isSpeedUp) //速度アップ中に速度ダウンアイテムを踏む→速度アップを解除
            {
                // The speed-up then expires on the next Update, and no slow-down is applied for
                // this pickup.
                SpeedUpTimer = 0f;
            }
            else
            {
                if (!isSpeedDown)
                {
                    changed = true;
                    isSpeedDown = true;
                    playerController.SpeedFactor += speed;
                }
                // A repeated slow-down only restarts its timer.
                SpeedDownTimer = duration;
            }
        }
        return changed;
    }

    void EnebleBlock(float duration)
    {
        isEnableBlock = true;
        BlockTimer = duration;
        BlockBlinking = false;
        // This static flag stays on until BlockTimer runs out in Update.
        StageTheme.FillBlockEnabled = true;
    }

    void CurePlayerHP(float duration)
    {
        // Heals 20% of MaxHP, truncated toward zero, e.g. MaxHP 57 gives 11; the duration argument
        // is not used.
        int cureAmount = (int)(GetComponent<Characteristics>().MaxHP * 0.2f);
        characteristics.AddHP(cureAmount);
    }

    void PowerUpPlayerAttack(float duration)
    {
        if (!isAttackUp)
        {
            isAttackUp = true;                        
            characteristics.AddDamageBonusRatio(AttackRatioToAdd);
        }
        // The timer is reset rather than extended, so a second pickup restarts the full duration.
        AtkUpTimer = duration;
    }

    void EnemyDie()
    {
        // Only AIParasite objects are affected; other enemy types near the player are left alone.
        Object[] parasites = FindObjectsOfType(typeof(AIParasite));
        Vector3 myPos = transform.position;

        ItemEffect bombEffect = ItemEffects.Find(x => x.Element == Item.ItemElement.Bomb);
        foreach (AIParasite parasite in parasites)
        {
            //余りに範囲を広げるとバグるので注意
            if((parasite.transform.position-myPos).sqrMagnitude < 900f)
            {
                parasite.GetComponent<EnemyDeathController>().ForceDeath(true);
                if (bombEffect != null)
	            {
                    Instantiate(bombEffect.FXPrefab, parasite.transform.position, Quaternion.identity);
	            }
            }
            
        }
    }

    void Invincible(float duration)
    {
        isInvincible = true;
        // Keeps whichever is longer, the remaining time or the new duration.
        InvincibilityTimer = duration > InvincibilityTimer ? duration : InvincibilityTimer;
        GetComponent<InvincibilityController>().SetInvincible(duration,InvincibilityController.InvincibleFeedbacks.Invincible, true);
    }

    void Magnet(float duration)
    {
        isMagnet = true;
        // As with Invincible, a shorter new duration never shortens the remaining time.
        MagnetTimer = duration > MagnetTimer ? duration : MagnetTimer;
    }

    void UpdateMagnet()
    {
        Object[] drops = FindObjectsOfType(typeof(Drop));
        foreach (Drop drop in drops)
        {
            drop.MoveToPlayer();
        }
    }

    void StartEffect(Item.ItemElement element, bool displayUI=true)
    {
        // Bomb and Cure show no UI indicator; callers pass displayUI false to hide it for other
        // elements.
        if (displayUI && element != Item.ItemElement.Bomb && element != Item.ItemElement.Cure)
        {
            UIManager.GetInstance.ItemEffectUI.StartEffect(element);
        }
        //エフェクトを持っていて、二重発動NGのエフェクトの場合は何もしない
        if (!CurrentItemEffects.ContainsKey(element))
        {
            ItemEffect effect = ItemEffects.Find(x => x.Element == element);
            if (effect != null && effect.FXPrefab!=null)
            {
                GameObject fx = (GameObject)Instantiate(effect.FXPrefab, transform.position, Quaternion.identity);
                // Attached effects sit at Parent's origin and follow it; the others stay where the
                // player was when they spawned.
                if (effect.AttachFXToPlayer)
                {
                    fx.transform.parent = Parent;
                    fx.transform.localPosition = Vector3.zero;
                }

                // One-shot effects are not tracked, so each pickup spawns a new one and StopEffect
                // cannot remove them.
                if (!effect.IsOneShot)
                {
                    CurrentItemEffects.Add(element, fx);
                }
                
            }
        }
    }

    void StopEffect(Item.ItemElement element)
    {
        UIManager.GetInstance.ItemEffectUI.StopEffect(element);
        if (CurrentItemEffects.ContainsKey(element))
        {
            // Unity's equality check also treats an already destroyed object as null, so an effect
            // destroyed elsewhere is only removed from the map.
            if (CurrentItemEffects[element] != null)
            {
                Destroy(CurrentItemEffects[element]);
            }
            CurrentItemEffects.Remove(element);
        }
    }
    void SetEffText(string text)
    {
        UITextPopUpManager.GetInstance.GenerateTextPopup(UITextPopUpManager.TextType.Item, text, transform);
    }

}
