/*
 * Drives the player's rope attack against one enemy at a time. A target comes either from a screen
 * tap raycast in Update (hasClickedEnemy) or from LaunchAttack, which picks the nearest targetable
 * enemy to the right. launchAttackProcess then spawns a fake rope toward the target and aims the
 * hand IK at it. Each frame while attacking or recovering, attackRopeUpdate advances the cooldown
 * timer and its UI. Once the rope reports it is attached, doDamageToTarget hits the target and
 * stopAttackProcess retracts the rope. fakeRope, isAttacking, IsRecoveringFromAttack and
 * lastEnemyClicked together decide whether a new attack may start.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AttackRangedController : MonoBehaviour
{
    public GameObject AttackFakeRopePrefab;
    /// <summary>
    /// Range applies normally; Start swaps in BossRange when the level builder reports boss mode.
    /// </summary>
    public float Range = 12.5f;
    public float BossRange = 10f;
    public float RopeAttackTime = 0.3f;

    public float ExpulseForceOnEnemies = 5f;

    GameObject lastEnemyClicked;
    GameObject fakeRope;
    bool isAttacking;
    Transform RopeOriginPoint;

    /// <summary>
    /// Effective range fixed once in Start; IsInRange compares squared distance against range *
    /// range.
    /// </summary>
    float range;

    PlayerCharacteristics playerCharacs;
    PlayerDeathController deathController;
    RopeController ropeController;
    IKController ikController;
    ModelController modelController;
    Transform localTransform;
    UIPlayerAttackCooldown uiAttackCooldown;

    /// <summary>
    /// Seconds since the last launch; it ends the recovery state and feeds the cooldown ratio.
    /// </summary>
    float timer;
    bool IsRecoveringFromAttack;
    public float AttackStunTime = 0.5f;

    /// <summary>
    /// Multiplies only the next hit and is set back to 1 as soon as that hit is computed.
    /// </summary>
    public float NextDamageFactor = 1f;

    /// <summary>
    /// Only auto-targeting in hasFoundTargetEnemy filters by these types; tap targeting does not.
    /// </summary>
    List<AIBase.EnemyTypes> targetableEnemies = new List<AIBase.EnemyTypes>(){AIBase.EnemyTypes.Parasite, AIBase.EnemyTypes.Boss, AIBase.EnemyTypes.Obstacle};

    void Awake()
    {
        localTransform = transform;
        playerCharacs = GetComponent<PlayerCharacteristics>();
        deathController = GetComponent<PlayerDeathController>();
        ropeController = GetComponent<RopeController>();
        ikController = GetComponent<IKController>();
        modelController = GetComponent<ModelController>();
    }

    // Use this for initialization
    void Start()
    {
        uiAttackCooldown = FindObjectOfType<UIPlayerAttackCooldown>();
        
        range = Range;

        if (LevelBuilderFromFile.GetInstance.IsInBossMode)
        {
            range = BossRange;
        }
        
    }

    void doDamageToTarget()
    {
        bool isRare;

        // Example: base damage 7 with NextDamageFactor 1.5 gives 10.5, ceiled to 11; a negative
        // factor yields a negative product that the Max below clamps to 0.
        int damage = playerCharacs.GetDamage(out isRare);

        // Factoring damage with skills upgrades
        damage = Mathf.CeilToInt(damage * NextDamageFactor);
        damage = Mathf.Max(damage, 0);

        NextDamageFactor = 1f;

        // Every enemy on the layers in enemyLayers between the player and the target also takes the same
        // damage.
        Ray r = new Ray(transform.position, (lastEnemyClicked.transform.position - transform.position).normalized);
        // Bit mask of three layers; the raycast only reports colliders on them.
        const int enemyLayers = (1 << 19) | (1 << 16) | (1 << 17);
        // The ray length is the distance to the target's pivot, so enemies standing beyond the
        // target are not hit.
        RaycastHit[] hits = Physics.RaycastAll(r, (lastEnemyClicked.transform.position - transform.position).magnitude, enemyLayers);

        foreach (RaycastHit hit in hits)
        {
            // The clicked target is skipped here so it is damaged only once, below; colliders
            // without AIBase are ignored.
            if (hit.collider.GetComponent<AIBase>() != null && hit.collider.gameObject != lastEnemyClicked)
            {
                hit.collider.GetComponent<AIBase>().GiveDamageFromPlayer(damage, isRare, ExpulseForceOnEnemies);
            }
        }

        // The target itself is hit here, once.
        lastEnemyClicked.GetComponent<AIBase>().GiveDamageFromPlayer(damage, isRare, ExpulseForceOnEnemies);
    }

    void attackRopeUpdate()
    {
        // Keeps counting after the attack ends, so recovery clears AttackStunTime seconds after
        // launch, not after the hit.
        timer += Time.deltaTime;

        if (timer >= AttackStunTime)
        {
            IsRecoveringFromAttack = false;
        }

        // Example: AttackStunTime 0.5 and timer 0.25 give a ratio of 0.5; the ratio passes 1 if
        // the rope is still travelling after the stun time.
        uiAttackCooldown.SetRatio(timer / (AttackStunTime));

        // Also true after a finished attack, since stopAttackProcess clears the target; the timer
        // and UI above have already updated for the remaining recovery frames.
        if (lastEnemyClicked == null)
        {
            stopAttackProcess();
            return;
        }


        if (fakeRope != null)
        {
            // The vector overload of SetIKTarget also clears the transform pair set at launch, so
            // from here the hand follows the target's current position.
            if (lastEnemyClicked != null)
                ikController.SetIKTarget(lastEnemyClicked.transform.position, lastEnemyClicked.transform.position - transform.position);

            // Damage is applied only once the rope reports it is attached; stopAttackProcess then
            // clears the target, so the hit happens once.
            if (fakeRope.GetComponent<FakeRope>().IsRopeAttached())
            {
                doDamageToTarget();
                stopAttackProcess();
            }
        }
    }

    /// <summary>
    /// Ends the attack but leaves IsRecoveringFromAttack and timer alone, so the cooldown keeps
    /// running.
    /// </summary>
    void stopAttackProcess()
    {
        isAttacking = false;
        lastEnemyClicked = null;

        if (fakeRope != null)
        {
            // The rope retracts over RopeAttackTime, and the IK fade-out is deferred by the same
            // time so the hand follows the rope back.
            fakeRope.GetComponent<FakeRope>().RetractRope(RopeAttackTime, true);
            ikController.SetIKActive(false, RopeAttackTime);
        }
    }

    void launchAttackProcess()
    {
        // Read from the current model each launch; when null, both the rope and the IK use this
        // object's transform instead.
        RopeOriginPoint = modelController.ModelHelper.RopeOriginPoint;
        fakeRope = Instantiate(AttackFakeRopePrefab) as GameObject;
        fakeRope.GetComponent<FakeRope>().SetRenderer(modelController.ModelGenerator.RopeRenderer);
        // Aims at the lock icon when the target has a TargetLockController, otherwise at the
        // target's own transform.
        Transform transformTarget = lastEnemyClicked.GetComponent<TargetLockController>() == null ? lastEnemyClicked.transform : lastEnemyClicked.GetComponent<TargetLockController>().LockIconTransform;

        fakeRope.GetComponent<FakeRope>().LaunchToTarget(RopeOriginPoint != null ? RopeOriginPoint : transform, transformTarget, RopeAttackTime);

        ikController.SetIKTarget(RopeOriginPoint != null ? RopeOriginPoint : transform, transformTarget);
        ikController.SetIKActive(true);
 
        // Setting both flags makes Update call attackRopeUpdate from now on; timer restarts the
        // cooldown from zero.
        isAttacking = true;
        IsRecoveringFromAttack = true;
        timer = 0;
    }

	bool hasFoundTargetEnemy()
	{
		// Viewport (1, 0.5) is the right screen edge at mid-height; the z argument is the distance
		// from the camera, which reaches world z = 0 when the camera sits at negative z.
		Vector3 screenEdge = Camera.main.ViewportToWorldPoint(new Vector3(1,0.5f, -Camera.main.transform.position.z));
        float xMin = transform.position.x;
		float xMax = screenEdge.x;
        AIBase[] enemies = FindObjectsOfType<AIBase>();
        
		// Candidates lie between the player and the right screen edge; ordered by ascending x, so
		// the first is the nearest one.
		var targets = enemies.Where(enemy => (enemy.transform.position.x > xMin) && (enemy.transform.position.x < xMax) && targetableEnemies.Contains(enemy.Type)).OrderBy(enemy => enemy.transform.position.x);
		
		// Example: player at x 0, screen edge at x 20, enemies at x 12, 5 and -3: the enemy at -3
		// is excluded, and the one at 5 is chosen.
		if (targets.Count() > 0)
		{
			lastEnemyClicked = targets.ElementAt(0).gameObject;
			return true;
		}
		
		return false;
	}

    public bool IsInRange(Vector3 position)
    {
        bool result = true;

        // Example: range 12.5 gives a limit of 156.25; an enemy 13 units away gives 169 and is out
        // of range, while one exactly at 12.5 still counts as in range.
        if (Mathf.Abs(Vector3.SqrMagnitude(position - localTransform.position)) > range * range)
        {
            result = false;
        }

        return result;
    }
    bool hasClickedEnemy()
    {
        // Ray from the last pressed screen point, 30 units long, against layer 28 only.
        Ray r = Camera.main.ScreenPointToRay(RunnerInputManager.LastJustPressedPosition);
        RaycastHit hit = new RaycastHit();

        bool found = Physics.Raycast(r, out hit, 30f, 1 << 28);

        if (found)
        {
            lastEnemyClicked = hit.collider.gameObject;

            if (lastEnemyClicked == null)
            {
                found = false;
            }

            // At first ,the collider is on child of ai enemy object
            if (lastEnemyClicked != null && lastEnemyClicked.GetComponent<AIBase>() == null)
            {
                // Only one parent level is climbed to find the AIBase.
                lastEnemyClicked = lastEnemyClicked.transform.parent.gameObject;
                if (lastEnemyClicked == null || lastEnemyClicked.GetComponent<AIBase>() == null)
                {
                    found = false;
                }
                else
                {
                    // If out of range
                    if(!IsInRange(lastEnemyClicked.transform.position))
                    {
                        found = false;
                    }
                    else if(lastEnemyClicked.GetComponent<Characteristics>() != null && !lastEnemyClicked.GetComponent<Characteristics>().CanReceiveDamage)
                    {
                        found = false;
                    }
                }
            }
        }

        return found;
    }

    /// <summary>
    /// Same as the internal stop: the recovery timer keeps running, so no new attack can start
    /// until it ends.
    /// </summary>
    public void CancelAttack()
    {
        stopAttackProcess();
    }

    public bool LaunchAttack()
    {
        // hasFoundTargetEnemy comes last, so thanks to short-circuiting it only overwrites
        // lastEnemyClicked when no attack is busy; returns true only if an attack actually
        // started.
        if (fakeRope == null && !isAttacking && !IsRecoveringFromAttack && hasFoundTargetEnemy())
        {
            Common.SoundMaster.PlaySound("SE/se_004");

            launchAttackProcess();
            
            return true;
        }
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        // While dead, neither input nor attackRopeUpdate runs, so the cooldown timer is frozen.
        if (deathController.IsDead)
        {
            return;
        }

        // ignoreInput blocks only this tap path; LaunchAttack still works.
        if (!ignoreInput)
        {
            // hasClickedEnemy is evaluated last so it only replaces the target when every gate
            // above is open.
            if (fakeRope == null && !isAttacking && !IsRecoveringFromAttack && RunnerInputManager.AttackButtonJustPressed && hasClickedEnemy())
            {
                Common.SoundMaster.PlaySound("SE/se_004");

                launchAttackProcess();
            }
        }


        if (isAttacking || IsRecoveringFromAttack)
            attackRopeUpdate();
    }

    public bool ignoreInput;
}
