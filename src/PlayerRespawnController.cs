/*
 * Runs the player's respawn. Respawn lifts the player to height 15, 20 units left of the camera.
 * It stops camera following, freezes physics and picks a target with getSafePosition. Update then
 * flies the player toward that target at Speed, resuming camera follow once the player catches up.
 * When the player passes the target's x, RespawnFinish restores physics, resets health and death
 * state, grants invincibility and notifies EndGameWatcher. Start must have run before Respawn is
 * called, since Respawn relies on the cached transform and animation controller.
 */
using UnityEngine;

// Initiate and handle the respawn of the player
public class PlayerRespawnController : MonoBehaviour 
{
	public float Speed = 5;
	bool isRespawning = false;
	PlayerAnimationController animController;
	Transform localTransform;
	EndGameWatcher endGameWatcher;
	
	Vector3 safePosition = Vector3.zero;
	
	CameraFollowRunner followCamera;

	void Start()
	{
		localTransform = transform;
		animController = GetComponent<PlayerAnimationController>();
		endGameWatcher = GameObject.FindObjectOfType(typeof( EndGameWatcher )) as EndGameWatcher;
	}

	/// <summary>
	/// Reloads the player with the friend's characteristics, refreshes the attack style to match,
	/// then respawns.
	/// </summary>
	public void SpawnFriendCharacter()
	{
		GetComponent< PlayerCharacteristics >().ReloadPlayerFromData( LevelData.FriendCharacs, true );
		GetComponent<AttackController>().UpdateAttackStyle();
		Respawn();
	}

	public void SpawnOwnCharacter()
	{
		GetComponent< PlayerCharacteristics >().ReloadPlayerFromData( LevelData.PlayerCharacs, false );
		GetComponent<AttackController>().UpdateAttackStyle();
		Respawn();
	}

	/// <summary>
	/// Respawns with whichever character set is currently loaded, friend or own.
	/// </summary>
	public void SpawnCurrentCharacter()
	{
		if( GetComponent< PlayerCharacteristics >().IsFriendCharac )
			SpawnFriendCharacter();
		else
			SpawnOwnCharacter();
	}

	public void Respawn()
	{
		followCamera = Camera.main.GetComponent<CameraFollowRunner>();
		// Starts off-screen behind the camera so the player visibly flies back in.
		localTransform.position = new Vector3(followCamera.transform.position.x - 20, 15, 0);
		followCamera.SetFollowing(false, false);

		// followCamera must be assigned before this call, because getSafePosition compares block
		// positions with the camera's x.
		safePosition = getSafePosition();
		animController.PlayAnim(PlayerAnimationController.AnimationStates.Fall, 0.2f);
		GetComponent<InvincibilityController>().StopAllEffect();
		GetComponent<PlayerSkillController>().RefreshUsableSkills();
		
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
		isRespawning = true;
	}
	
	/// <summary>
	/// Scans level blocks from index 0 for the first block to the right of the camera whose
	/// following block lies within 0.5 in height and within RowLength + 0.5 in x. Example: with
	/// RowLength 2, blocks at x 10 and x 12.3 are accepted, since 2.3 ≤ 2.5. Blocks that fail the
	/// check are skipped. If the scan runs off the end of the level, the last block's position is
	/// used, or the player's own position if there is none. The returned y is always 15.
	/// </summary>
	private Vector3 getSafePosition()
	{
		Vector3 pos = Vector3.zero;
		
		GameObject block = LevelBuilderFromFile.GetInstance.GetBlockAtIndex(0);
		
		int i = 0;
		
		for( ; block != null; i++ )
		{
			block = LevelBuilderFromFile.GetInstance.GetBlockAtIndex(i);

			if (block == null)
			{
				// Here, we didn't find any block. Means that we reached the end of the map

				block = LevelBuilderFromFile.GetInstance.GetBlockAtIndex(i-1);

				if (block != null)
					pos = block.transform.position;
				else
					pos = transform.position;

				pos.y = 15;
				break; 
			}
			else if ( block.transform.position.x > followCamera.transform.position.x )
			{

				bool good = true;

				// With j running only from 1, this checks the single block at i + 1.
				for( int j = 1; j < 2; j++ )
				{
					if( block != null )
					{
						GameObject next = LevelBuilderFromFile.GetInstance.GetBlockAtIndex(i + j);
						if( next == null || Mathf.Abs(next.transform.position.y - block.transform.position.y) > 0.5f || Mathf.Abs(next.transform.position.x - block.transform.position.x) > (LevelBuilderFromFile.GetInstance.RowLength * j) + 0.5f )
						{
							good = false;
							break;
						}
					}
					else
					{
						good = false;
						break;
					}
				}
				if( good == false )
					continue;

				pos = block.transform.position;
				
				if (block.GetComponentInChildren<Renderer>() == null)
					Debug.LogWarning("NO RENDERER FOUND ON GROUND : " + block.name);
				else
					pos.y += block.GetComponentInChildren<Renderer>().bounds.extents.y;
				
				pos.y += 3;
				pos.y = 15;
				break;
			}
		}
		
		return pos;
	}

	private void RespawnFinish()
	{
		followCamera.SetFollowing(true, false);
		rigidbody.isKinematic = false;
		
		GetComponent<PlayerCharacteristics>().Respawn();
		GetComponent<PlayerDeathController>().Respawn();
		// Grants a post-respawn invincibility of 10, with blinking.
		GetComponent<InvincibilityController>().SetInvincible(10, InvincibilityController.InvincibleFeedbacks.Blink);

		// Reset the Player Track Infos
		endGameWatcher.OnRespawnCompleted();
	}
	
	void Update()
	{
		if (isRespawning)
		{
			Vector3 toSafePosition = safePosition - localTransform.position;
			// Arrival is detected by overshooting the target's x instead of by distance, so the
			// flight ends on the first frame the player is past it.
			if ( toSafePosition.x < 0 )
			{
				isRespawning = false;
				RespawnFinish();
			}
			else
			{
				// Moves at a constant Speed along the direction to the target. Example: Speed 5 at
				// a 0.02 s frame moves 0.1 units.
				localTransform.position += toSafePosition.normalized * Time.deltaTime * Speed;
				
				if (!followCamera.following)
				{
					// Camera following resumes once the player reaches the camera's follow point,
					// the camera x minus TargetXOffset.
					if ( localTransform.position.x >= followCamera.transform.position.x - followCamera.TargetXOffset)
					{
						followCamera.SetFollowing(true, false);
					}
				}
			}
		}
	}
}
