/*
 * Handles jumping with up to JumpCount jumps before landing. Update turns a jump press into
 * askedToJump, unless a rope is active or a jump is already running. While jumping, updateJump
 * decides when normal gravity returns. FixedUpdate counts jumps from ground contact and applies
 * the queued jump by replacing vertical velocity. During a jump, GravityFactor on PlayerController
 * stays 0 while the button is held, for up to TimeBeforeGravity seconds, and stopJump sets it back
 * to 1.
 */
using UnityEngine;

public class JumpController : MonoBehaviour
{
    public float JumpImpulse = 10f;
    public bool AllowLongJump = false;
    public int JumpCount = 2;
    public float TimeBeforeGravity = 1.0f;

    public Vector3 FrameMovement = Vector3.zero;

    PlayerController controller;
    RopeController ropeController;
    PlayerAnimationController animController;
    PlayerDeathController deathController;

    bool askedToJump = false;
    int jumpFingerId = -1;
    /// <summary>
    /// Jumps used since last grounded; compared against JumpCount in FixedUpdate.
    /// </summary>
    int currJump = 0;
    float jumpTimer = 0.0f;

    public bool IsJumping
    {
        get;
        private set;
    }

    public GameObject DoubleJumpFX;

    // Use this for initialization
    void Awake()
    {
        controller = GetComponent<PlayerController>();
        ropeController = GetComponent<RopeController>();
        animController = GetComponent<PlayerAnimationController>();
        deathController = GetComponent<PlayerDeathController>();
    }

    void doubleJumpEffect()
    {
        if (DoubleJumpFX != null)
        {
            ParticleSystem[] particles = DoubleJumpFX.GetComponentsInChildren<ParticleSystem>();

            foreach(ParticleSystem particle in particles)
            {
                particle.Emit(1);
            }
        }
    }

    void applyJumpMove()
    {
        // Any jump after the first is an air jump and gets the particle burst.
        if (currJump > 0)
        {
            doubleJumpEffect();
        }

        DistanceManager.AddJump();
        
        Common.MonoSingleton<QuestWatcher>.instance.AddJumpAction();

        controller.SetGravityMode(true);

        IsJumping = true;
        controller.GravityFactor = 0;

        Vector3 velocity = rigidbody.velocity;

        // Only the vertical part is replaced; horizontal speed is kept.
        velocity.y = JumpImpulse;

        rigidbody.velocity = velocity;

        jumpTimer = 0;

        animController.PlayAnim(PlayerAnimationController.AnimationStates.Jump, 0.2f);
    }

    void stopJump()
    {
        jumpFingerId = -1;
        IsJumping = false;
        controller.GravityFactor = 1;
    }

    void updateJump()
    {
        // Releasing the button outside the tutorial sets the timer to TimeBeforeGravity, so the
        // check below ends the rise this same frame; example: release after 0.3 s with
        // TimeBeforeGravity 1.0 still stops at once.
        if (!TutorialManager.IsInTutorialMode && !RunnerInputManager.IsPressingJump())
        {
            jumpTimer = TimeBeforeGravity;
        }

        jumpTimer += Time.deltaTime;

        if (jumpTimer >= TimeBeforeGravity)
        {
            // Long jump: while still held and airborne after the timer, gravity is normal while
            // rising and 0.1 while falling, giving a slow descent.
            if (AllowLongJump && RunnerInputManager.IsPressingJump() && !controller.IsGrounded)
            {
                if (rigidbody.velocity.y >= 0)
                {
                    controller.GravityFactor = 1;
                }
                else
                {
                    controller.GravityFactor = 0.1f;
                }
            }
            else
            {
                stopJump();
            }
        }
    }

    void pressedJump()
    {
        controller.DebugLog("JUMP press ! at : " + Time.time);

        // Because of the IsJumping guard, an air jump can only be requested after stopJump has
        // ended the current one.
        if (!ropeController.HasRopeActive(true) && !IsJumping)
        {
            controller.DebugLog("JUMP saved ! at : " + Time.time);

            askedToJump = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (deathController.IsDead)
        {
            stopJump();
            return;
        }
     
        if (RunnerInputManager.PressedJump)
        {
            pressedJump();

            jumpFingerId = RunnerInputManager.LastPressedJumpFingerId;
        }

        if (IsJumping)
        {
            updateJump();
        }
    }

    void FixedUpdate()
    {
        // After 0.1 s off the ground without jumping, the ground jump counts as used; with
        // JumpCount 2, walking off a ledge leaves one air jump.
        if (controller.IsGrounded)
        {
            currJump = 0;
        }
        else if (controller.TimeSinceLastGround >= 0.1f && currJump == 0)
        {
            currJump++;
        }

        if (askedToJump)
        {
            // The request is consumed even when refused, so a press is not held over until
            // landing.
            askedToJump = false;
           
            if (currJump < JumpCount)
            {
                controller.DebugLog("JUMP move ! at : " + Time.time);
                
                applyJumpMove();

                currJump++;
            }
        }
    }
}
