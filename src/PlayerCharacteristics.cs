/*
 * Holds the player's stats and turns them into final stat values, max HP and per-hit damage by
 * adding bonuses read from BattleCardManager. Damage goes through a fixed chain of random rolls
 * and multipliers. HP loss passes through a one-hit shield and a card that can rescue the player
 * at zero HP. A per-frame regen timer heals during the Game phase. The instance is also reachable
 * through a static lookup that is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;

public class PlayerCharacteristics : Characteristics {

    public GameObject FriendIcon;

    public float CriticalHitBonusRate;
    public int AutoRegenHP;

    PlayerController playerController;
    PlayerDeathController deathController;
    int SavedFromDeathCount;

    public bool HasShield;

    int combo;
    /// <summary>
    /// Setting a higher value shows a combo popup. Any set, including a reset to 0, is forwarded to
    /// DistanceManager.
    /// </summary>
    public int Combo {
        get {
            return combo;
        }
        set {
            if (value > combo) {
                string comboTxt = string.Format(Localization.instance.Get("Runner_Combo"), value);
                UITextPopUpManager.GetInstance.GenerateTextPopup(UITextPopUpManager.TextType.Combo, comboTxt, this.transform);
            }
            combo = value;
            DistanceManager.SetCombo(combo);
        }
    }

    public bool IsFriendCharac {
        get;
        private set;
    }

    public AttackController.AttackStyle LoadedAttackStyle {
        get;
        private set;
    }

    static PlayerCharacteristics _instance = null;

    AttackController attackController;

    public int AtkUpPointBonus;
    public int DexUpPointBonus;
    public int LukUpPointBonus;

    public float DexUpRatioBonus;
    public float LukUpRatioBonus;

    public float ShortRangeDamageRatio = 1f;

    /// <summary>
    /// Adds card bonuses (a flat point amount scaled by 100 plus a percent of LUK) and the local
    /// bonuses (a flat amount plus a ratio of LUK). Example: LUK 40, LukUpPoint 0.05 gives 5, LUK
    /// rate 0.1 gives 4, LukUpPointBonus 2 and ratio 0.1 give 6, so the total is 55. The result is
    /// at least 1.
    /// </summary>
    public int FinalLUK {
        get {
            float lukBonusPoint = Mathf.CeilToInt(BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.LukUpPoint) * 100);
            lukBonusPoint += LUK * BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.LUK);
            float lukBonusRatio = LukUpPointBonus + LUK * LukUpRatioBonus;
            float lukResult = LUK + lukBonusPoint + lukBonusRatio;
            lukResult = Mathf.Max(lukResult, 1);
            return Mathf.CeilToInt(lukResult);
        }
    }

    /// <summary>
    /// Same composition as FinalLUK, applied to DEX.
    /// </summary>
    public int FinalDEX {
        get {
            float dexBonusPoint = Mathf.CeilToInt(BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.DexUpPoint) * 100);
            dexBonusPoint += DEX * BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.DEX);
            float dexBonusRatio = DexUpPointBonus + DEX * DexUpRatioBonus;
            float dexResult = DEX + dexBonusRatio + dexBonusPoint;
            dexResult = Mathf.Max(dexResult, 1);
            return Mathf.CeilToInt(dexResult);
        }
    }

    /// <summary>
    /// Stats are loaded before base.Awake runs. ReloadPlayerFromData repeats this same order.
    /// </summary>
    protected override void Awake() {
        _instance = this;
        playerController = GetComponent<PlayerController>();
        deathController = GetComponent<PlayerDeathController>();
        loadCharacsFromLevelData(LevelData.PlayerCharacs, false);
        base.Awake();
    }

    /// <summary>
    /// Ten HP per VIT point, never below 1, so VIT 0 still gives 1 HP.
    /// </summary>
    public static int GetHPFromVIT(int vit) {
        int hp = Mathf.CeilToInt(vit * 10);
        hp = Mathf.Max(hp, 1);
        return hp;
    }

    /// <summary>
    /// Example: VIT 20 with a VIT rate of 0.1 gives 22 VIT, so 220 HP. MaxHPUp 0.1 adds 22 and
    /// MaxHPUpPoint 0.05 adds 5, for 247. Current HP is then refilled to this maximum.
    /// </summary>
    protected override void ComputeMaxHPFromVIT() {
        int vitBonus = (int)(VIT * BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.VIT));
        int vitBuffed = VIT + vitBonus;
        MaxHP = GetHPFromVIT(vitBuffed);
        
        MaxHP += Mathf.CeilToInt(MaxHP * BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.MaxHPUp));
        MaxHP += Mathf.CeilToInt(BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.MaxHPUpPoint) * 100);
        MaxHP = Mathf.Max(MaxHP, 1);
        SetCurrentHP(MaxHP);
    }

    void Start() {
        attackController = GetComponent<AttackController>();
    }

    void OnDestroy() {
        _instance = null;
    }

    public void Respawn() {
        SetCurrentHP(MaxHP);
        Combo = 0;
    }

    public void ReloadPlayerFromData(LevelData.PlayerCharacteristics playerCharacs, bool isFriendCharacs) {
        loadCharacsFromLevelData(playerCharacs, isFriendCharacs);
        base.Awake();
    }

    void loadCharacsFromLevelData(LevelData.PlayerCharacteristics playerCharacs, bool isFriendCharacs) {
        LoadedAttackStyle = playerCharacs.Style;
        STR = playerCharacs.STR;
        AGI = playerCharacs.AGI;
        INT = playerCharacs.INT;
        DEX = playerCharacs.DEX;
        VIT = playerCharacs.VIT;
        LUK = playerCharacs.LUK;

        IsFriendCharac = isFriendCharacs;

        // The icon is shown only when friend stats are loaded.
        if (FriendIcon != null) {
            FriendIcon.SetActive(false);
            if (isFriendCharacs) {
                FriendIcon.SetActive(true);
            }
        }
        
    }

    /// <summary>
    /// The stat matching the style counts in full and the other two count half, then the sum is
    /// scaled by 10. Example: NEAR with STR 10, AGI 5 and INT 3 gives 14, so 140. A style not
    /// listed yields 0.
    /// </summary>
    public static int GetNaturalDamageFromCharacs(int str, int agi, int intel, AttackController.AttackStyle currentStyle) {
        float resultForTheseCharacs = 0;
        switch (currentStyle) {
            case AttackController.AttackStyle.NEAR:
                resultForTheseCharacs = str + (agi / 2f) + (intel / 2f);
                break;
            case AttackController.AttackStyle.RANGED:
                resultForTheseCharacs = agi + (str / 2f) + (intel / 2f);
                break;
            case AttackController.AttackStyle.SEPARATED:
                resultForTheseCharacs = intel + (agi / 2f) + (str / 2f);
                break;
        }
        return Mathf.CeilToInt(resultForTheseCharacs * 10);
    }

    /// <summary>
    /// Half of LUK as a percent, capped at 50, so LUK 60 gives 30% and LUK 100 or more gives 50%.
    /// </summary>
    public static float GetCriticalPercentage(int luk) {
        float critPercentage = luk / 2f;
        critPercentage = Mathf.Min(50, critPercentage);

        return critPercentage;
    }

    /// <summary>
    /// Crits deal double damage, plus 0.5% for each LUK point above 100. LUK 200 gives 2.5.
    /// </summary>
    public static float GetCriticalDamageRatio(int luk) {
        float lukOver100 = Mathf.Max(0, luk - 100);

        return 2f + lukOver100 * 0.005f;
    }

    /// <summary>
    /// DEX sets the random damage spread. DEX 40 gives 0.4 to 1.1. From DEX 100 the maximum becomes
    /// DEX/100 + 0.25, so DEX 120 gives 1.2 to 1.45. Both formulas give 1.25 at DEX 100. DEX 0 is
    /// floored to 0.01.
    /// </summary>
    public static void GetDamageMinMaxRatio(int dex, out float ratioMin, out float ratioMax) {
        float dexRatio = dex / 100f;

        ratioMin = dexRatio * 1f;
        ratioMax = (1 + dexRatio * 0.25f) * 1f;
        ratioMin = Mathf.Max(ratioMin, 0.01f);
        ratioMax = Mathf.Max(ratioMax, 0.01f);

        if (dexRatio >= 1) {
            ratioMax = (dexRatio + 0.25f) * 1f;
        }
    }

    public override int GetDamage(out bool isCriticalHit) {
        return getDamage(out isCriticalHit);
    }

    /// <summary>
    /// Order matters: percentage steps apply to everything added before them. The chain is natural
    /// damage, then the LUK crit, then the DEX spread (only if the hit was not a crit), then the
    /// skill double, the bonus ratio, the near multiplier and the AttackUp percent. Flat points
    /// come next, followed by the combo and jump percentages, and the total is rounded up.
    /// </summary>
    int getDamage(out bool isCriticalHit) {
        float naturalDamage = getNaturalDamage();

        float damage = getLUKFilteredDamage(naturalDamage, out isCriticalHit);
        if (!isCriticalHit) {
            damage = getDEXFilteredDamage(damage);
        }
        damage = getSKILLFilteredDamage(damage);

        damage += Mathf.CeilToInt(damage * BonusDamageRatio);

        if (LoadedAttackStyle == AttackController.AttackStyle.NEAR) {
            damage *= ShortRangeDamageRatio;
        }
        
        damage += (int)(damage * BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.AttackUp));


        damage += Mathf.CeilToInt(BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.AttackUpPoint) * 100);
        damage += AtkUpPointBonus;

        if (BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.ComboAtkBonus) > 0) {
            // With the card active, each combo hit adds 1%, so a 15 combo gives +15%.
            damage += (int)(damage * (Common.MonoSingleton<DistanceManager>.instance.CurrentComboCount / 100f));
        }

        if (!playerController.IsGrounded) {
            damage += (int)(damage * BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.AttackUpInJump));
        }


        return Mathf.CeilToInt(damage);
    }

    float getSKILLFilteredDamage(float damage) {
        // CriticalHitBonusRate is a percent chance. The integer roll is 0 to 99.
        bool didRandomlyHit = Random.Range(0, 100) < CriticalHitBonusRate;
        if (didRandomlyHit) {
            damage *= 2;
        }
        return damage;
    }

    float getLUKFilteredDamage(float naturalDamage, out bool isCriticalHit) {
        float lukFilteredDamage = naturalDamage;
        float critPercentage = GetCriticalPercentage(FinalLUK);
        // The integer roll is 0 to 99, so a 30% chance succeeds on 30 of 100 values.
        isCriticalHit = Random.Range(0, 100) < critPercentage;

        if (isCriticalHit) {
            lukFilteredDamage *= GetCriticalDamageRatio(FinalLUK);
        }
        return lukFilteredDamage;
    }

    float getDEXFilteredDamage(float naturalDamage) {
        float ratioMin = 0f;
        float ratioMax = 0f;
        GetDamageMinMaxRatio(FinalDEX, out ratioMin, out ratioMax);

        ratioMin *= naturalDamage;
        ratioMax *= naturalDamage;
        // Both bounds are at least 1, so even tiny natural damage rolls at least 1.
        ratioMin = Mathf.Max(1, ratioMin);
        ratioMax = Mathf.Max(1, ratioMax);
        return Random.Range(ratioMin, ratioMax);
    }

    float getNaturalDamage() {
        int str = Mathf.CeilToInt(STR + STR * BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.STR));
        int agi = Mathf.CeilToInt(AGI + AGI * BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.AGI));
        int intel = Mathf.CeilToInt(INT + INT * BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.INT));
        // Uses the attack controller's current style, which is only available after Start has
        // cached the controller.
        return PlayerCharacteristics.GetNaturalDamageFromCharacs(str, agi, intel, attackController.CurrentStyle);
    }

    /// <summary>
    /// Costs 20% of MaxHP (at least 1) but always leaves the player at 1 HP or more. With 247 max
    /// HP and 30 current HP, the penalty of 49 is clamped to 29. At 1 HP the penalty is 0.
    /// </summary>
    public void OnKilledHuman() {
        int penalty = (int)Mathf.Max(MaxHP * 0.2f, 1);
        penalty = Mathf.Clamp(penalty, 0, CurrentHP - 1);

        int damages = SubHP(penalty, false, false);
        UITextPopUpManager.GetInstance.GenerateTextPopup(UITextPopUpManager.TextType.PenaltyDamagePlayer, string.Format(Localization.instance.Get("BattleScreen_PenaltyDamage"), "-" + damages.ToString()), this.transform);
    }

    /// <summary>
    /// An active shield absorbs the whole hit and is used up. The combo survives, and the requested
    /// amount is still returned.
    /// </summary>
    public override int SubHP(int hpToSub, bool isCritical, bool displayDamage = true) {
        int result = hpToSub;
        if (HasShield) {
            HasShield = false;
        }
        else {
            Combo = 0;
            result = base.SubHP(hpToSub, isCritical, displayDamage);
        }

        // The rescue check runs even after a shielded hit. HP is set to the skill's rate, or 1
        // without a skill, and the card is marked used.
        if (CurrentHP <= 0 && BattleCardManager.GetCardCount(BattleCardManager.CardTarget.RescueFromHPDeath) > 0) {
            int rescuePercentage = 1;
            ASkill skill = GetComponent<PlayerSkillController>().GetActiveSkill(BattleCardManager.CardTarget.RescueFromHPDeath);
            if (skill != null) {
                rescuePercentage = skill.CardInfos.TargetRates[(int)BattleCardManager.CardTarget.RescueFromHPDeath];
            }
            
            SetCurrentHP(rescuePercentage);
            SavedFromDeathCount++;

            GetComponent<PlayerSkillController>().MarkSkillUsedUp(BattleCardManager.CardTarget.RescueFromHPDeath, false);
        }
        return result;
    }

    public override void SetCurrentHP(int hp) {
        base.SetCurrentHP(hp);
    }

    float autoRegenTimer = 0;
    /// <summary>
    /// The timer only advances while the player is alive and in the Game phase with the card held.
    /// It keeps its value while paused.
    /// </summary>
    void UpdateAutoRegen() {
        if (deathController.IsDead) {
            return;
        }

        if (PhaseManager.GetInstance.GetCurrentPhase() != PhaseManager.Phases.Game) {
            return;
        }

        if (BattleCardManager.GetCardCount(BattleCardManager.CardTarget.Regen) > 0) {
            autoRegenTimer += Time.deltaTime;

            // Every 6 seconds this heals a share of MaxHP, at least 1. With 247 max HP and a rate
            // of 0.05, that is 12 HP.
            if (autoRegenTimer > 6) {
                autoRegenTimer = 0;
                float percentage = BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.Regen);
                int hpToAdd = Mathf.Max(((int)(MaxHP * percentage)), 1);
                AddHP(hpToAdd);

                GetComponent<PlayerEffects>().StartEffect(PlayerEffects.Effects.Heal, true, null);
            }

        }
    }

    void Update() {
        UpdateAutoRegen();
    }

    public static PlayerCharacteristics GetInstance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<PlayerCharacteristics>();
            }
            return _instance;
        }
    }
}
