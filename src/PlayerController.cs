/*
 * Moves the auto-running player with a Rigidbody. Raycasts against layer 17 decide grounded and
 * wall states, contact normals give the surface direction, and the velocity is clamped every
 * physics step. Contacts from OnCollisionStay are summed into forward, consumed by the next
 * FixedUpdate and cleared there. Update only reads state to pick animations, spawn landing effects
 * and track distance. It also throttles the wall raycast to every third frame.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {

	public bool DisplayLog = false;

	public bool ForceRunningRight = true;
	public float ForceFactor = 1.0f;
	public float StartXSpeed = 3;
	[Range(1, 100)]
	public float MinXSpeed = 1;
	[Range(1, 100)]
	public float MaxYSpeed = 1;
	[Range(0.1f, 10)]
	public float Speed = 1f;
	public Vector3 Gravity = Vector3.zero;
	public Vector3 GravityJump = Vector3.zero;
	public Vector3 GravityRope = Vector3.zero;
	public float GravityFactor = 1;
	public Vector3 FrameMovement = Vector3.zero;

	public bool IsGrounded {
		get;
		private set;
	}

	bool m_HasWallOnRight = false;
	public bool HasWallOnRight {
		get { return m_HasWallOnRight; }
		private set { m_HasWallOnRight = value; }
	}

	public bool IsHitGround {
        get;
        private set;
    }

	public bool IsFrontHitGround {
        get;
        private set;
    }
	
	float colliderDistFromGround;
	
	RopeController ropeController;
	JumpController jumpController;
	AttackController attackController;
	PlayerAnimationController animController;
	PlayerDeathController deathController;
	Rigidbody localRigidBody;
	Transform localTransform;
	public float currXSpeed;
	float DefaultSpawnY = 0.001f;
	
	public float SpeedFactor {
		get;
		set;
	}
	
	public float TimeSinceLastGround {
		get; 
		private set;
	}

	GameObject lastTargetBlock;
	int frameSinceLastWallRaycast = 0;
	Vector3 forward = Vector3.zero;
	CapsuleCollider capsuleCollider;
	CameraFollowRunner cameraRunner;
	
	void Awake () {
		DefaultSpawnY = this.transform.position.y;
		
		capsuleCollider = this.GetComponent<CapsuleCollider>();
		// Distance from the transform origin down to the capsule bottom. A height of 2 with center
		// y 0 gives 1.
		colliderDistFromGround = (capsuleCollider.height/2) - capsuleCollider.center.y;
	
		currXSpeed = StartXSpeed;
		
		localRigidBody = rigidbody;
		
		localTransform = transform;
		
		ropeController = this.GetComponent<RopeController>();
		animController = this.GetComponent<PlayerAnimationController>();
		
		jumpController = GetComponent<JumpController>();
		attackController = GetComponent<AttackController>();
		deathController = GetComponent<PlayerDeathController>();
		
		cameraRunner = Camera.main.GetComponent<CameraFollowRunner>();
		
		SpeedFactor = 1;

		localRigidBody.velocity = Vector3.right * currXSpeed;
	}
	
	void OnLevelWasLoaded(int level) {
		PauseMovement();
		DistanceManager.AddLevelDistance(transform.position.x);
		// The player is respawned at the origin at the height it had in Awake.
		transform.position = Vector3.zero + Vector3.up * DefaultSpawnY;
		cameraRunner.ForceUpdate();
	}

	bool isMovementPaused = false;
	public void PauseMovement() {
		if (isMovementPaused) {
			return;
		}
		// Kinematic mode freezes physics. Resuming restarts at StartXSpeed, not at currXSpeed.
		rigidbody.isKinematic = true;
		isMovementPaused = true;
	}

	public void ResumeMovement() {
		if (!isMovementPaused) {
			return;
		}
		rigidbody.isKinematic = false;
		isMovementPaused = false;
		rigidbody.velocity = Vector3.right * StartXSpeed;
	}

	public void SwitchPauseMovement() {
		if (isMovementPaused) {
			ResumeMovement();
		}
		else {
			PauseMovement();
		}
	}
	
	/// <summary>
	/// Casts from halfway between the capsule center and its bottom, just past the radius. The
	/// counter reset makes Update repeat this every third frame.
	/// </summary>
	public void computeIsAgainstWallRight () {
		frameSinceLastWallRaycast = 0;
		int layerMask = (1 << 17);
		
		Vector3 centeredPosition = this.localTransform.position + Vector3.right * (capsuleCollider.center.x + 0.1f);
		
		bool result = false;
		if (!result) {
			result = Physics.Raycast(centeredPosition - Vector3.up *(colliderDistFromGround / 2), Vector3.right, capsuleCollider.radius + 0.1f, layerMask);
			DebugHelper.DrawRay(centeredPosition - Vector3.up *(colliderDistFromGround / 2), (Vector3.right * (capsuleCollider.radius + 0.1f)), Color.yellow);
		}		
		HasWallOnRight = result;
	}
	
	public void computeIsGrounded () {
		int layerMask = (1 << 17);
		
		Vector3 centeredPosition = this.localTransform.position + Vector3.right * (capsuleCollider.center.x);
		// Two downward rays, offset half a radius plus 0.1 to each side, reach 0.1 beyond the
		// capsule bottom. The left ray is cast only when the right one misses.
		Vector3 rightPosition = centeredPosition + Vector3.right * ((capsuleCollider.radius * 0.5f) + 0.1f);

		bool result = Physics.Raycast(rightPosition, -Vector3.up, colliderDistFromGround + 0.1f, layerMask);
		DebugHelper.DrawRay(rightPosition, -Vector3.up * (colliderDistFromGround + 0.1f), Color.blue);
		if (!result) {
			Vector3 leftPosition = centeredPosition - Vector3.right * ((capsuleCollider.radius * 0.5f) + 0.1f);
			result = result | Physics.Raycast(leftPosition, -Vector3.up, colliderDistFromGround + 0.1f, layerMask);
			DebugHelper.DrawRay(leftPosition, -Vector3.up * (colliderDistFromGround + 0.1f), Color.blue);
		}

		
		IsGrounded = result;
	}
	
	void applyGravity() {
		if (!IsGrounded) {
			Vector3 vecGravity = Gravity * GravityFactor;
		    localRigidBody.AddForce(vecGravity, ForceMode.Acceleration);
		}
	}
	
	void applyInputMove() {
		// Without contacts the player pushes straight right. Surfaces steeper than 60 degrees from
		// right (dot 0.5) add nothing.
		Vector3 vec = (forward == Vector3.zero) ? Vector3.right : forward;
		if (Vector3.Dot(vec, Vector3.right) > .5f) {
			// Rescales the vector so that x is 1, keeping horizontal progress the same on slopes.
			// For example, (0.8, 0.6) becomes (1, 0.75).
			if (vec.x < 1.0) {
				vec.y = vec.y / vec.x;
				vec.x = 1;
			}
			
			Debug.DrawRay(transform.position + Vector3.up *1.0f, vec, Color.green);
			vec = vec * Speed * Time.deltaTime;
			FrameMovement = FrameMovement + vec;
		}
	}
	

	bool isXSpeedClamped = false;
	void applyMove() {
		localRigidBody.AddForce(FrameMovement * ForceFactor);
		Vector3 vel = localRigidBody.velocity;

		isXSpeedClamped = vel.x >= (currXSpeed * SpeedFactor);
		// The lower bound of 0 means the player never moves left. The upper bound is the current
		// speed scaled by SpeedFactor.
		vel.x = Mathf.Clamp(vel.x, 0, currXSpeed * SpeedFactor);
		vel.y = Mathf.Clamp(vel.y, -1.0f * MaxYSpeed ,MaxYSpeed);

		if (!IsGrounded && vel.y < -20) {
			applyLandingFX = true;
		}

		// On the ground, flat movement cancels vertical velocity, and an upward slope turns
		// downward velocity upward.
		if (IsGrounded && !jumpController.IsJumping) {
			if (FrameMovement.y == 0) {
				vel.y = 0;
			} else if (FrameMovement.y > 0 && vel.y < 0){
				vel.y *= -1;
			}
		}

		localRigidBody.velocity = vel;
		// Movement is accumulated per step and must be cleared after use.
		FrameMovement = Vector3.zero;
	}

	bool applyLandingFX = false;
	
	public void DebugLog(string message) {
		if (DisplayLog) {
			DebugHelper.Log(message);
		}
	}

	public void SetGravityMode(bool useJumpGravity) {
		this.Gravity = useJumpGravity ? GravityJump : GravityRope;
	}
	
	void Update () {
		if (deathController.IsDead) {
			return;
		}

		DistanceManager.SetCurrentLevelDistance(transform.position.x);
		
		frameSinceLastWallRaycast += 1;
		if (frameSinceLastWallRaycast > 2) {
			computeIsAgainstWallRight();
		}
	
		bool wasGrounded = IsGrounded;
		computeIsGrounded();

		if (IsGrounded) {
			TimeSinceLastGround = 0;
            // Landing resets the airborne timer and turns camera following back on.
            cameraRunner.SetFollowing(true, true);
        }
        else {
			TimeSinceLastGround += Time.deltaTime;
		}

		if (IsGrounded && !ropeController.HasRopeActive(false)) {
			if (HasWallOnRight) {
				animController.PlayAnim(PlayerAnimationController.AnimationStates.Push, 0.2f);
			}
			else {
				// The landing effect spawns only on the frame of landing, and only after a fall
				// fast enough to set applyLandingFX.
				if (wasGrounded != IsGrounded && applyLandingFX && !ropeController.HasRopeActive(true)) {
					GameObject landingGo = ResourceLoader.GetInstance.GetNewPooledLandingFX();
					Vector3 bottomPost = transform.position;
					bottomPost.y = Mathf.Max(bottomPost.y, 0.5f);
					landingGo.transform.position = bottomPost;
				}
				
				applyLandingFX = false;
				animController.PlayAnim(PlayerAnimationController.AnimationStates.Run, 0.2f);
			}
		}
		else if (!IsGrounded && !ropeController.HasRopeActive(false) && !jumpController.IsJumping) {
			// Fall plays only while descending, so the rising part of a non-jump bounce keeps the
			// previous state.
			if (localRigidBody.velocity.y < 0) {
				animController.PlayAnim(PlayerAnimationController.AnimationStates.Fall, 0.2f);
			}
		}
	}

	void FixedUpdate () {
		if (deathController.IsDead) {
			return;
		}

		Debug.DrawRay(transform.position, forward, Color.red);
		
		// Nothing is pushed while paused. Moving is skipped against a wall or on a rope, and
		// gravity is skipped for one of the rope checks.
		if (!localRigidBody.isKinematic) {
		    if (!ropeController.HasRopeActive(true)) {
		        applyGravity();
		    }
			
			if (!HasWallOnRight && !ropeController.HasRopeActive(false)) {
				applyInputMove();
				applyMove();
			}
		}
		
		// Cleared every physics step so only the latest contacts steer movement.
		forward = Vector3.zero;
	}
		

	void OnCollisionStay(Collision collision) {
        if (collision.gameObject.layer == 17) {
            foreach (ContactPoint point in collision.contacts) {
                // Each layer-17 contact normal is rotated by -90 about the world Z axis and summed
                // into forward, which is renormalized after each contact.
                forward += MathHelper.VecRotateAroundWorldZAxis(point.normal, -90);
                forward.Normalize();
            }
        }
	}
}
