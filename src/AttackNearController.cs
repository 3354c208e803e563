/*
 * Runs the melee style. One attack object is built from AttackPrefab in Awake, parented to the
 * player, kept disabled and reused for every swing. A press, or SpamAttack on every frame, must
 * pass canAttack; it then plays a sound and calls LaunchAttack. LaunchAttack repositions the
 * attack, loads damage, crit, knockback and a speed-scaled lifetime into its GenericAttack, and
 * starts the attack animation. While IsAttacking is true, attackUpdate keeps the hitbox on the
 * player and advances a timer that ends first the animation and then the lock.
 */
using UnityEngine;

public class AttackNearController : MonoBehaviour 
{   
    public GameObject AttackPrefab;
    public float AttackStunTime;

    float timer;
    private Characteristics characteristics;
    PlayerAnimationController animController;

    RopeController ropeController;

    PlayerDeathController deathController;
    PlayerController playerController; 
    Transform localTransform;
    UIPlayerAttackCooldown uiAttackCooldown;

    GameObject currentAttack;

    public bool IsAttacking { get; private set; }
    public bool CanAttack { get { return !IsAttacking; } }
    
    public bool ignoreInput = false;
    public bool SpamAttack = false;

    public Vector3 AttackPositionOffset = Vector3.zero;
    public Vector3 JumpAttackPositionOffset = Vector3.zero;

    public float ExpulseForceOnEnemies = 5;
    public float AttackTimeScale = 1.0f;

	void Awake()
    {
        IsAttacking = false;
        characteristics = GetComponent<Characteristics>();
        animController = GetComponent<PlayerAnimationController>();
        ropeController = GetComponent<RopeController>();
        deathController = GetComponent<PlayerDeathController>();
        playerController = GetComponent<PlayerController>();
        localTransform = transform;
        uiAttackCooldown = FindObjectOfType<UIPlayerAttackCooldown>();

        if (currentAttack == null)
        {
            currentAttack = Instantiate(AttackPrefab, transform.position + AttackPositionOffset, Quaternion.identity) as GameObject;
            currentAttack.transform.parent = transform;

            ResourceLoader.UploadObjectToVRAM( currentAttack );

            currentAttack.GetComponent<GenericAttack>().ForceDisable();
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // Rerunning Awake refreshes the cached references after a scene load; currentAttack is
        // rebuilt only if the previous one was destroyed.
        Awake();
    }

    public void CancelAttack()
    {
        if (currentAttack != null)
        {
            if (IsAttacking == true)
            {
                // IsAttacking and the timer are left alone here, so the cooldown still runs to its
                // end in attackUpdate.
                animController.SetAttackMode(false);
            }
            currentAttack.GetComponent<GenericAttack>().ForceDisable();
        }
    }

    public void LaunchAttack()
    {
        if (IsAttacking)
            return;

        IsAttacking = true;

        if (currentAttack == null)
        {
            currentAttack = Instantiate(AttackPrefab, transform.position + AttackPositionOffset, Quaternion.identity) as GameObject;
        }
        else
        {
            currentAttack.transform.position = localTransform.position + (playerController.IsGrounded ? AttackPositionOffset : JumpAttackPositionOffset);
            currentAttack.transform.rotation = Quaternion.identity;
        }

        bool didCrit = false;
        int damage = characteristics.GetDamage(out didCrit);
        // The lifetime scale adds the card bonus to the base; for example, 1.0 plus a 0.2 bonus
        // gives 1.2. The local cooldown timer uses AttackTimeScale alone.
        currentAttack.GetComponent<GenericAttack>().TTLTimeScale = AttackTimeScale + BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.AtkSpeedUp);
        currentAttack.GetComponent<GenericAttack>().InitAttackValues(damage, didCrit, ExpulseForceOnEnemies);
        currentAttack.GetComponent<GenericAttack>().Direction = Vector3.right;
        currentAttack.transform.parent = localTransform;

        animController.SetAttackMode(true);

        timer = 0;
    }

    void RecoverFromAttack()
    {
        IsAttacking = false;
    }

    private void attackUpdate()
    {
        if (currentAttack != null)
        {
            currentAttack.transform.position = localTransform.position + ((playerController.IsGrounded) ? AttackPositionOffset : JumpAttackPositionOffset);
        }

        // With AttackTimeScale 2 and AttackStunTime 0.5, the animation ends at 0.35 scaled seconds
        // (about 0.175 s real) and the lock lifts at 0.25 s real.
        timer += Time.deltaTime * AttackTimeScale;

        if (timer >= (AttackStunTime * 0.7f))
        {
            animController.SetAttackMode(false);
        }

        if (timer >= AttackStunTime)
        {
            RecoverFromAttack();
        }

        // The cooldown UI gets the elapsed fraction, which can pass 1 on the last frame because
        // the timer overshoots.
        uiAttackCooldown.SetRatio(timer / AttackStunTime);
    }

    private bool canAttack()
    {
        if (RunnerInputManager.IgnoreInput)
            return false;

        // SpamAttack skips the hover check, so continuous attacks keep firing while the pointer is
        // over UI.
        if (!SpamAttack && UICamera.hoveredObject != null)
            return false;

        if (IsAttacking == true)
            return false;

        if (ropeController.HasRopeActive(false) == true)
            return false;

        return true;
    }

	void Update()
    {
        if (deathController.IsDead)
            return;

        if (!ignoreInput)
        {
            if (RunnerInputManager.AttackButtonJustPressed || SpamAttack)
            {
                if (canAttack())
                {
                    Common.SoundMaster.PlaySound("SE/se_004");
                    LaunchAttack();
                }
            }
        }

        if (IsAttacking == true)
        {
            attackUpdate();
        }
	}
}
