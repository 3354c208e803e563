/*
 * Detects and carries out the player's death each frame while the game phase runs: falling below
 * the camera without an active rope, drifting too far left of the screen, or HP reaching zero.
 * Each check records a DeathReason and calls ForceDeath, which zeroes HP, blocks input, stops the
 * camera follow, plays the death animation and lets the body fall under gravity. The dead flag is
 * static, so other components read it through IsPlayerDead; Awake and Respawn clear it.
 */
using UnityEngine;

public class PlayerDeathController : MonoBehaviour
{
    public float DeathHeight;
    public float DeathWidthOffset = 3f;
    /// <summary>
    /// Backed by the static flag, so every instance of this component reads and writes the same
    /// value.
    /// </summary>
    public bool IsDead
    {
        get { return IsPlayerDead; }
        private set { IsPlayerDead = value; }
    }
    public static bool IsPlayerDead { get; private set; }

    public DeathReason LastDeathReason { get; set; }
    
    private Transform cameraTransform;
	private Transform localTransform;
    private RopeController ropeController;
    private Characteristics characteristics;
    private PlayerAnimationController animController;

    public bool CanResurrectFromFall;
    public enum DeathReason
    {
        None=0,
        Fall,
        HP,
        Scroll
    }

	void Awake () {
		IsDead = false;
	}
	
	void Start () {
		cameraTransform = Camera.main.transform;
		localTransform = transform;
        ropeController = GetComponent<RopeController>();
        characteristics = GetComponent<Characteristics>();
        animController = GetComponent<PlayerAnimationController>();
	}
    void OnLevelWasLoaded(int level)
    {
        Awake();
        Start();
    }

    /// <summary> プレイヤーをリスポーンさせる (BOSSフェーズ突入時) </summary>
    public void Respawn()
    {
        Awake();
        RunnerInputManager.IgnoreInput = false;
    }
    /// <summary> プレイヤーに強制的に死んでもらう </summary>
    public void ForceDeath()
    {
        DebugHelper.Log("Dead");
        characteristics.SetCurrentHP(0);
        RunnerInputManager.IgnoreInput = true;
        Camera.main.GetComponent<CameraFollowRunner>().SetFollowing(false, true);
        IsDead = true;
        GetComponent<AttackController>().CancelAttack();
        animController.PlayAnim(PlayerAnimationController.AnimationStates.Dead, 0);
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        rigidbody.velocity = Vector3.zero;
        // 慣性が発生して多段バーストになるのを回避
    }

    bool IsInvisible()
    {
        if (IsDead || PhaseManager.GetInstance.GetCurrentPhase() != PhaseManager.Phases.Game)
            return false;
        // Takes the world point on the viewport's left edge at half height and at the player's
        // depth; the player counts as gone once x is at or left of that edge minus
        // DeathWidthOffset, e.g. edge x 10 and offset 3 means death at x <= 7.
        Vector3 rectLeftBottomPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.5f, localTransform.position.z - cameraTransform.position.z));
        if (localTransform.position.x > (rectLeftBottomPos.x - DeathWidthOffset))
            return false;
        return true;
    }

	void Update () {

        if (PhaseManager.GetInstance.GetCurrentPhase() != PhaseManager.Phases.Game ||
            (LevelData.IsBossMode && BossPhaseManager.GetInstance.GetCurrentPhase() != BossPhaseManager.Phases.Game))
            return;

        if (IsDead)
        {
            // Turning gravity off far below the level stops the dead body from accelerating
            // without limit.
            if (transform.position.y < -2000f)
            {
                rigidbody.useGravity = false;
            }
            return;
        }
        if (!IsDead)
        {
            //崖下に落下
			if (localTransform.position.y < cameraTransform.position.y + DeathHeight
                && !ropeController.HasRopeActive(false))
            {
                LastDeathReason = DeathReason.Fall;
                ForceDeath();
            }
        }

        //カメラに追い着かれ
        if (!IsDead && IsInvisible())
        {
            LastDeathReason = DeathReason.Scroll;
            ForceDeath();
        }

        //HP0、死 (Deadステートを先にセットして、以後のステートへの条件をチェックされないようにする)
        if (!IsDead && characteristics.CurrentHP <= 0)
        {
            LastDeathReason = DeathReason.HP;
            ForceDeath();
        }
	}
}
