/*
 * Drives the spawned migi with a StateMachine of Run, Jump, FollowEnemy, Attack and Return states.
 * The machine ticks only after LaunchMigi has supplied the owner, its characteristics and its
 * transform. The migi starts in Jump, then follows the level's ground blocks from
 * LevelBuilderFromFile by snapping its height to the block under it, and jumps along a quadratic
 * Bezier curve over gaps, height steps and undamageable obstacles. Trigger contacts set
 * EnemyTarget, which sends it to attack through MigiAttackController while it stays within
 * MaxDistFromPlayer ahead of the player. Return glides it back to the player and calls OnMigiBack
 * on the launching AttackMigiController.
 */
using UnityEngine;

public class MigiController : MonoBehaviour {

    private enum States { None, Idle, Run, Jump, FollowEnemy, Attack, Return }
    private StateMachine stateMachine = new StateMachine();

    public float XSpeed = 1;
    public float MaxDistFromPlayer;

    public float EnemyFollowSpeed = 5;

    bool isLaunched = false;

    //Jump
    public float JumpSpeed = 5;
    Vector3 fromPos = Vector3.zero;
    Vector3 destinationPos = Vector3.zero;
    Vector3 middlePoint = Vector3.zero;

    //Attack
    private MigiAttackController attackController;
    private AttackMigiController playerMigiController;
    private PlayerCharacteristics playerCharacteristics;
    private MigiAnimationController animController;

    //Components
    Transform localTransform;
    Transform playerTransform;
    private GameObject currentGround;
    private GameObject nextGround;

    public float ReturnTime = 2;
    public float JumpTime = 1;
    private float timer = 0;

    //Triggers
    private GameObject EnemyTarget = null;

    float goalTimeValue;

    GameObject nextObstacle = null;

    void Start()
    {
        localTransform = transform;

        attackController = GetComponent<MigiAttackController>();
        animController = GetComponent<MigiAnimationController>();
        // Start runs after LaunchMigi, which is called right after Instantiate, so
        // playerCharacteristics is already set at this point.
        attackController.characteristics = playerCharacteristics;

        stateMachine.AddState((int)States.Run, Run_OnEnter, Run_Update, Run_OnExit);
        stateMachine.AddState((int)States.Jump, Jump_OnEnter, Jump_Update, Jump_OnExit);
        stateMachine.AddState((int)States.FollowEnemy, FollowEnemy_OnEnter, FollowEnemy_Update, FollowEnemy_OnExit);
        stateMachine.AddState((int)States.Attack, Attack_OnEnter, Attack_Update, Attack_OnExit);
        stateMachine.AddState((int)States.Return, Return_OnEnter, Return_Update, Return_OnExit);

        // Starting in Jump lets the first move land it on ground from wherever it spawned.
        stateMachine.SetState((int)States.Jump);
    }

    public void BackToOwner()
    {
        stateMachine.SetState((int)States.Return);
    }

    public void LaunchMigi(AttackMigiController player)
    {
        this.playerMigiController = player;
        this.playerCharacteristics = player.GetComponent<PlayerCharacteristics>();
        this.playerTransform = player.transform;
        isLaunched = true;
    }

    /// <summary>
    /// Scans forward from currentGround's index, or from 0 when there is none or it is inactive. It
    /// skips blocks lying wholly left of currX and stops at the first block that spans currX or
    /// lies to its right; for example, a block at x 10 with half-width 2 covers 8 to 12, so currX
    /// 11 stops there. As side effects it sets currentGround and nextGround, which Run_Update and
    /// Jump_OnEnter read. It returns that block's top plus this object's half-height, or 0 once the
    /// index runs past the last block.
    /// </summary>
    float getHeightForX(float currX)
    {
        int from = ((currentGround == null)||(!currentGround.activeSelf)) ? 0 : LevelBuilderFromFile.GetInstance.GetIndexFromBlock(currentGround);

        from = Mathf.Max(from, 0);

        float size = 0;
        while (true)
        {
            currentGround = LevelBuilderFromFile.GetInstance.GetBlockAtIndex(from);
            if (currentGround == null)
                return 0;

            from++;

            if (currentGround.GetComponentInChildren<Renderer>() != null)
                size = currentGround.GetComponentInChildren<Renderer>().bounds.extents.x;
            else
                size = 0;

            if (Mathf.Abs(currentGround.transform.position.x - currX) <= size)
                break;
            else if (currentGround.transform.position.x - currX < 0)
                continue;
            else
                break;
        }

        nextGround = LevelBuilderFromFile.GetInstance.GetBlockAtIndex(from);

        float height = currentGround.GetComponentInChildren<Renderer>() != null ? currentGround.GetComponentInChildren<Renderer>().bounds.extents.y : 0;
        float heightY = currentGround.transform.position.y + height;

        heightY += GetComponentInChildren<Renderer>().bounds.extents.y;

        return heightY;
    }

    void Run_OnEnter()
    {
        float height = getHeightForX(localTransform.position.x);

        Vector3 _currPos = localTransform.position;
        _currPos.y = height;

        localTransform.position = _currPos;

        animController.PlayAnim(MigiAnimationController.AnimationStates.MigiRun);
    }

    void Run_Update()
    {
        if (EnemyTarget != null)
        {
            // An enemy is chased only while the migi is not past its leash ahead of the player.
            if (localTransform.position.x <= (playerTransform.position.x + MaxDistFromPlayer))
            {
                stateMachine.SetState((int)States.FollowEnemy);
                return;
            }
        }

        float height = getHeightForX(localTransform.position.x);
        Vector3 _currPos = localTransform.position;

        float size = currentGround.GetComponentInChildren<Renderer>() != null ? currentGround.GetComponentInChildren<Renderer>().bounds.extents.x : 0;

        //Passe le sol courant on passe au saut
        if (Mathf.Abs(currentGround.transform.position.x - localTransform.position.x) > size)
        {
            stateMachine.SetState((int)States.Jump);
            return;
        }

        //sinon je saute de bloc en bloc

        if (Mathf.Abs(currentGround.transform.position.y - nextGround.transform.position.y) > 0.5f)
        {
            if(localTransform.position.x > currentGround.transform.position.x)
            {
                stateMachine.SetState((int)States.Jump);
                return;
            }
        }

        // Behind the leash point it runs at XSpeed, tripled when it is more than MaxDistFromPlayer
        // behind the player, and it is clamped to the leash. For example, with the player at x 10
        // and a distance of 3, a migi at x 5 runs at 3x and is capped at 13. At or past the leash
        // it creeps at a tenth of XSpeed with the run animation stopped.
        if (_currPos.x < (playerTransform.position.x + MaxDistFromPlayer))
        {
            float speedFactor = 1;

            if (_currPos.x < (playerTransform.position.x - MaxDistFromPlayer))
            {
                speedFactor = 3;
            }

            _currPos.x += Time.deltaTime * XSpeed * speedFactor;
            _currPos.x = Mathf.Min(_currPos.x, (playerTransform.position.x + MaxDistFromPlayer));

            animController.SetRunSpeed(1);
        }
        else
        {
            _currPos.x += Time.deltaTime * (XSpeed / 10);

            animController.SetRunSpeed(0);
        }
        _currPos.y = height;

        localTransform.position = _currPos;
    }

    void Run_OnExit()
    {
    }

    void Jump_OnEnter()
    {
        timer = 0;

        // The default jump reaches 5 units ahead and 4 units high. An obstacle extends the reach
        // by its distance and sets the arc height to eight times its collider's half-height.
        float maxDist = 5;
        float heightJump = 4;

        if (nextObstacle != null)
        {
            maxDist += nextObstacle.transform.position.x - localTransform.position.x;
            heightJump = nextObstacle.collider.bounds.extents.y * 8;
        }

        fromPos = localTransform.position;
        // This call moves currentGround to the block at the target x, and the landing point below
        // is based on that block.
        float destinationHeight = getHeightForX(localTransform.position.x + maxDist);
        
        destinationPos = Vector3.zero;

        float size = currentGround.GetComponentInChildren<Renderer>() != null ? currentGround.GetComponentInChildren<Renderer>().bounds.extents.x : 0;
        // The migi lands slightly left of the target block's centre, offset by 0.2 of its
        // half-width.
        destinationPos.x = currentGround.transform.position.x - ((size * 0.2f));
        destinationPos.y = destinationHeight;

        float MiddleFactor = 0.5f;

        if (nextObstacle == null)
        {
            // Without an obstacle, the apex comes later (0.6) on upward jumps and earlier (0.3) on
            // downward ones.
            MiddleFactor = destinationHeight > fromPos.y ? 0.6f : 0.3f;
        }

        middlePoint = Vector3.zero;
        middlePoint.x = fromPos.x + ((destinationPos.x - fromPos.x) * MiddleFactor);
        middlePoint.y = (destinationHeight > fromPos.y ? destinationHeight : fromPos.y) + heightJump;

        // The duration is the straight-line distance, used up at XSpeed per second in Jump_Update;
        // for example, a 6-unit jump with XSpeed 2 lasts 3 s.
        goalTimeValue = (destinationPos - fromPos).magnitude;

        animController.PlayAnim(MigiAnimationController.AnimationStates.Jump);
    }
    void Jump_Update()
    {
        timer += Time.deltaTime * XSpeed;

        localTransform.position = MathHelper.MTH_QuadracticBezierCurve_PosGet(fromPos, middlePoint, destinationPos, timer / goalTimeValue);

        if (timer >= goalTimeValue)
        {
            stateMachine.SetState((int)States.Run);
        }
    }
    void Jump_OnExit()
    {
    }

    void FollowEnemy_OnEnter()
    {
        animController.PlayAnim(MigiAnimationController.AnimationStates.MigiRun);
    }
    void FollowEnemy_Update()
    {
        if(EnemyTarget == null)
        {
            stateMachine.SetState((int)States.Run);
            return;
        }

        if (localTransform.position.x > playerTransform.position.x + MaxDistFromPlayer)
        {
            EnemyTarget = null;
            stateMachine.SetState((int)States.Run);
            return;
        }

        Vector3 Direction = EnemyTarget.transform.position - localTransform.position;
        Direction.z = 0;

        stateMachine.SetState((int)States.Attack);
    }
    void FollowEnemy_OnExit()
    {
    }

    void Attack_OnEnter()
    {
        if (EnemyTarget == null)
        {
            stateMachine.SetState((int)States.Run);
            return;
        }

        attackController.LaunchAttack();

        // Clearing the target means another attack needs a fresh contact, and OnTriggerStay
        // refills it on each physics step while an enemy overlaps.
        EnemyTarget = null;

        animController.PlayAnim(MigiAnimationController.AnimationStates.Attack);
    }
    void Attack_Update()
    {
        // The migi stays in Attack until MigiAttackController's stun time passes, then looks for
        // another target.
        if (attackController.CanAttack)
            stateMachine.SetState((int)States.FollowEnemy);
    }
    void Attack_OnExit()
    {
    }

    private Vector3 return_FromPos = Vector3.zero;

    void Return_OnEnter()
    {
        timer = 0;
        return_FromPos = localTransform.position;
        animController.PlayAnim(MigiAnimationController.AnimationStates.Jump);
    }
    void Return_Update()
    {
        timer += Time.deltaTime;

        // Slerps toward the player's current position and reaches it after ReturnTime seconds.
        localTransform.position = Vector3.Slerp(return_FromPos, playerTransform.position, (timer / ReturnTime));

        // OnMigiBack destroys this object, which ends the state machine.
        if (timer > ReturnTime)
        {
            playerMigiController.OnMigiBack();
        }
    }
    void Return_OnExit()
    {
    }

	void Update()
    {
        if (isLaunched)
            stateMachine.Update();
	}

    void OnTriggerStay(Collider collider)
    {
        // On the way back to the player nothing it passes turns it aside.
        if (stateMachine.GetState() == (int)States.Return)
            return;

        // Only colliders on layers 20 and 16 count, and their AIBase may sit on the collider's
        // parent.
        if ((collider.gameObject.layer == 20) || (collider.gameObject.layer == 16))
        {
            AIBase refAI = collider.gameObject.GetComponent<AIBase>();

            if (refAI == null)
            {
                refAI = collider.gameObject.transform.parent.GetComponent<AIBase>();
            }

            if ((refAI == null) || (refAI.Type == AIBase.EnemyTypes.Dummy))
                return;

            // A layer 16 enemy that cannot take damage is jumped over instead of attacked, and
            // nextObstacle shapes that jump.
            if ((collider.gameObject.layer == 16) && (!refAI.GetComponent<Characteristics>().CanReceiveDamage))
            {
                nextObstacle = collider.gameObject;
                stateMachine.SetState((int)States.Jump);
                return;
            }

            EnemyTarget = collider.gameObject;
            return;
        }
    }

    void OnTriggerExit(Collider collider)
    {
        // Leaving a trigger forgets that object as an obstacle or as a target.
        if (collider.gameObject == nextObstacle)
        {
            nextObstacle = null;
        }

        if (collider.gameObject == EnemyTarget)
        {
            EnemyTarget = null;
        }
    }
}
