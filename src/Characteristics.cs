using UnityEngine;

/// <summary>
/// The fighting values of the hero, an enemy or an obstacle: the six stats, hit points, the
/// damage it deals and takes.
/// </summary>
public class Characteristics : MonoBehaviour
{
	public int STR = 1;
	public int AGI = 1;
	public int INT = 1;
	public int DEX = 1;
	public int VIT = 1;
	public int LUK = 1;
	// Extra damage, as a share of the damage (an attack-up item adds to it).
	public float BonusDamageRatio;
	// False for what attacks cannot hurt (an obstacle that is only jumped over).
	public bool CanReceiveDamage = true;

	int maxHP = 1;
	int currentHP = 1;

	public int MaxHP
	{
		get { return maxHP; }
		set { maxHP = value; }
	}

	public int CurrentHP
	{
		get { return currentHP; }
	}

	protected virtual void Awake()
	{
		ComputeMaxHPFromVIT();
	}

	/// <summary>
	/// Ten hit points a point of VIT, and full health.
	/// </summary>
	protected virtual void ComputeMaxHPFromVIT()
	{
		MaxHP = Mathf.Max(VIT * 10, 1);
		SetCurrentHP(MaxHP);
	}

	/// <summary>
	/// The damage of a blow: the STR, with the bonus ratio.
	/// </summary>
	public virtual int GetDamage(out bool isCriticalHit)
	{
		isCriticalHit = false;
		return Mathf.CeilToInt(STR * (1f + BonusDamageRatio));
	}

	/// <summary>
	/// Takes the hit points off (never below 0) and returns how many were taken; the popup over
	/// the object shows them when displayDamage.
	/// </summary>
	public virtual int SubHP(int hpToSub, bool isCritical, bool displayDamage = true)
	{
		int taken = Mathf.Clamp(hpToSub, 0, currentHP);
		SetCurrentHP(currentHP - taken);
		if (displayDamage && UITextPopUpManager.GetInstance != null)
		{
			UITextPopUpManager.TextType type = this is PlayerCharacteristics ? UITextPopUpManager.TextType.DamagePlayer
				: isCritical ? UITextPopUpManager.TextType.DamageCriticalEnemy : UITextPopUpManager.TextType.DamageEnemy;
			UITextPopUpManager.GetInstance.GenerateTextPopup(type, "-" + hpToSub, transform);
		}
		return taken;
	}

	public virtual void SetCurrentHP(int hp)
	{
		currentHP = Mathf.Clamp(hp, 0, maxHP);
	}

	public void AddHP(int hp)
	{
		SetCurrentHP(currentHP + hp);
	}

	public void AddDamageBonusRatio(float ratio)
	{
		BonusDamageRatio += ratio;
	}

	public void SubDamageBonusRatio(float ratio)
	{
		BonusDamageRatio -= ratio;
	}
}
