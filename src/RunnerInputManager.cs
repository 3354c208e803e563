/*
 * Turns mouse and touch input into static per-frame flags (jump, click, rope press, hold and
 * release, attack) that other scripts read. LateUpdate recomputes them only while the main
 * camera's CameraFollowRunner is following; otherwise the previous values stay. A finger enters
 * touchInfos once the rope, attack or jump check claims it. So a finger missing from that list is
 * new, and a listed finger missing from Input.touches has lifted.
 */
using UnityEngine;
using System.Collections.Generic;

public class RunnerInputManager : MonoBehaviour
{
	public static bool PressedJump = false;
	public static bool Clicked = false;
	public static Vector3 LastClickedPosition { get; private set; }
	/// <summary>
	/// With 0.1, a press released after 0.08 s counts as a click and one released after 0.12 s does
	/// not.
	/// </summary>
	public float MaxClickTime = 0.1f;

	public static Vector3 LastJustPressedPosition { get; private set; }

	public static bool AttackButtonJustPressed = false;
	
	public static bool RopeButtonDown = false;
	public static bool RopeButtonJustPressed = false;
	public static bool RopeButtonJustReleased = false;

	public static GameObject LastRopeAnchorTouched = null;

	public static bool CanPressJump = true;
	public static bool CanPressAttack = true;

	public static bool IgnoreInput = false;

	/// <summary>
	/// These ratios split the width at 0.5: jump covers x ratios 0 to 0.5 and attack covers 0.5 to
	/// 1, both 0.8 high.
	/// </summary>
	Rect JumpButtonRatio = new Rect(0, 0, 0.5f, 0.8f);
	Rect AttackButtonRatio = new Rect(0.5f, 0, 0.5f, 0.8f);

	float lastJustPressedTime = 0f;
	Transform PlayerTransform;

	/// <summary>
	/// toDestroy marks an entry for removal at the end of LateUpdate, so later checks in the same
	/// frame still see the entry.
	/// </summary>
	class TouchInfo
	{
		public int fingerId = -1;
		public Vector2 lastPosition = Vector2.zero;
		public float BeganTime = 0;
		public bool toDestroy = false;
	}

	List<TouchInfo> touchInfos = new List<TouchInfo>();

	static bool GetTouchForFingerId(int fingerId, out Touch outTouch)
	{
		outTouch = new Touch();
		bool found = false;
		foreach (Touch t in Input.touches)
		{
			if (t.fingerId == fingerId)
			{
				outTouch = t;
				found = true;
				break;
			}
		}

		return found;
	}

	public static bool hasTouchFromFingerId(int fingerId)
	{
		foreach (Touch t in Input.touches)
		{
			if (t.fingerId == fingerId)
			{
				return true;
			}
		}
		
		return false;
	}

    bool IsClickInJumpArea(Vector3 position)
    {
        // The click is on the UI.
        if ((UICamera.lastHit.collider != null))
            return false;

        return RunnerUI.GetRectFromRatio(JumpButtonRatio).Contains(position);
    }

	/// <summary>
	/// Casts up to 100 units against layer 22 only and takes the hit collider's parent as the
	/// anchor. An anchor is refused when it is both less than 3 units ahead of the player in x and
	/// lower than the player. With the player at (10, 5), an anchor at (12, 4) is refused, while
	/// (14, 4) is accepted.
	/// </summary>
	bool hasClickedOnRopeTarget(Vector3 position)
	{
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit = new RaycastHit();
		bool result = Physics.Raycast(ray, out hit, 100.0f, 1 << 22);

		if (result) 
		{
			if(PlayerTransform == null)
			{
				PlayerTransform = PlayerCharacteristics.GetInstance.transform;
			}

			GameObject objectHit = hit.collider.transform.parent.gameObject;

			if((objectHit.transform.position.x < PlayerTransform.position.x + 3) 
			   && (objectHit.transform.position.y < PlayerTransform.position.y))
			{
				return(false);
			}

			LastRopeAnchorTouched = hit.collider.transform.parent.gameObject;
		}

		return result;
	}
	
	void addNewTouchInfos(Touch touch)
	{
		TouchInfo info = new TouchInfo();
		info.fingerId = touch.fingerId;
		info.BeganTime = Time.time;
		info.lastPosition = touch.position;
		touchInfos.Add(info);
	}
	
	static Vector3 GetLastPressedPosition()
	{
		Touch t;
		bool found = GetTouchForFingerId(LastRopeFingerId, out t);
		return found ? new Vector3(t.position.x, t.position.y, 0.0f) : Input.mousePosition;
	}

	/// <summary>
	/// Reports a held jump, not a new press. It is true for the Jump button, the left mouse button
	/// anywhere, or the finger that last started a jump still touching.
	/// </summary>
	public static bool IsPressingJump()
	{
		if (Input.GetButton("Jump")) return true;
		if (Input.GetMouseButton(0)) 
		{
			return true;
		}

		if(hasTouchFromFingerId(LastPressedJumpFingerId))
		{
			return(true);
		}
        
        return false;
	}

	void updateJump()
	{
        PressedJump = false;

        if (!CanPressJump)
            return;

        if (Input.GetButtonDown("Jump"))
        {
            PressedJump = true && !IgnoreInput;
        }

        // A mouse press that hit a rope target this frame is not also a jump. This relies on
        // updateMouseButtonJustPressed running first.
        if (Input.GetMouseButtonDown(0) && !RopeButtonJustPressed && IsClickInJumpArea(Input.mousePosition))
        {
            PressedJump = true && !IgnoreInput;
        }

		for (int i = 0; i < Input.touchCount; i++)
		{
			// Fingers already claimed this frame as rope or attack presses are in touchInfos and
			// are skipped here, so one finger never triggers both.
			if (touchInfos.Find(x => (x.fingerId == Input.touches[i].fingerId)) == null)
			{
                DebugHelper.Log("BOUUUUUHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHH");
                if (!RopeButtonJustPressed)
				{
                    DebugHelper.Log("WTFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
					if (IsClickInJumpArea(Input.touches[i].position))
					{
                        DebugHelper.Log(":D:D:D:D:D:D:D:D:D:D:D:D:D:D:D:D:D:D:D:D:D");
                        PressedJump = true && !IgnoreInput;
						LastPressedJumpFingerId = Input.touches[i].fingerId;
						addNewTouchInfos(Input.touches[i]);
					}
				}
			}
		}
	}

	public static int LastRopeFingerId = -1;
	public static int LastPressedJumpFingerId = -1;

	void updateClick()
	{
		Clicked = false;

		if (Input.GetMouseButtonUp(0)
            && ((Time.time - lastJustPressedTime) < MaxClickTime))
		{
			Clicked = true && !IgnoreInput;
			LastClickedPosition = Input.mousePosition;
		}

        // When a tracked finger has lifted, its id fields reset to -1. A lift within MaxClickTime
        // of BeganTime counts as a click at its last recorded position.
        for (int i = 0; i < touchInfos.Count; i++)
		{
			if (!hasTouchFromFingerId(touchInfos[i].fingerId))
			{
				touchInfos[i].toDestroy = true;
				LastRopeFingerId = (touchInfos[i].fingerId == LastRopeFingerId) ? -1 : LastRopeFingerId;
				LastPressedJumpFingerId = (touchInfos[i].fingerId == LastPressedJumpFingerId) ? -1 : LastPressedJumpFingerId;
				if ((Time.time - touchInfos[i].BeganTime) < MaxClickTime)
				{
					Clicked = true && !IgnoreInput;
					LastClickedPosition = touchInfos[i].lastPosition;
				}
			}
		}
	}

	void updateMouseButtonJustPressed()
	{
		RopeButtonJustPressed = false;
		AttackButtonJustPressed = false;

		if (Input.GetMouseButtonDown(0))
		{
			if (hasClickedOnRopeTarget(Input.mousePosition))
			{
                RopeButtonJustPressed = true && !IgnoreInput;
            }
            else
            {
                Rect AttackButtonRect = RunnerUI.GetRectFromRatio(AttackButtonRatio);
                if (AttackButtonRect.Contains(Input.mousePosition))
                {
                    AttackButtonJustPressed = !IgnoreInput && CanPressAttack;
                }
            }

            lastJustPressedTime = Time.time;
			LastJustPressedPosition = Input.mousePosition;
		}

		for (int i = 0; i < Input.touchCount; i++)
		{
			// Only a new finger that hits a rope target or the attack rectangle is tracked here
			// and becomes the rope finger. Other new fingers are left for updateJump.
			if (touchInfos.Find(x => (x.fingerId == Input.touches[i].fingerId)) == null)
			{
				if (hasClickedOnRopeTarget(Input.touches[i].position))
				{
					RopeButtonJustPressed = true && !IgnoreInput;
				}
				else if (RunnerUI.GetRectFromRatio(AttackButtonRatio).Contains(Input.touches[i].position))
				{
					AttackButtonJustPressed = !IgnoreInput && CanPressAttack;
				}
				else
				{
					continue;
				}

				LastRopeFingerId = Input.touches[i].fingerId;
				addNewTouchInfos(Input.touches[i]);
				LastJustPressedPosition = Input.touches[i].position;
			}
		}
	}
	
	void updateMouseButtonJustReleased()
	{
		RopeButtonJustReleased = false;
		
		if (Input.GetMouseButtonUp(0))
		{
			RopeButtonJustReleased = true && !IgnoreInput;
		}
		
		for (int i = 0; i < touchInfos.Count; i++)
		{
			if (!hasTouchFromFingerId(touchInfos[i].fingerId))
			{
				touchInfos[i].toDestroy = true;
				RopeButtonJustReleased = true && !IgnoreInput;
			}
		}
	}

	void updateMouseButtonDown()
	{
		RopeButtonDown = false;

		if (Input.GetMouseButton(0) && !IsClickInJumpArea(Input.mousePosition))
		{
			RopeButtonDown = true && !IgnoreInput;
        }
		
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (touchInfos.Find(x => x.fingerId == Input.touches[i].fingerId) != null && !IsClickInJumpArea(Input.touches[i].position))
			{
				RopeButtonDown = true && !IgnoreInput;
				
				touchInfos.Find(x => (x.fingerId == Input.touches[i].fingerId)).lastPosition = Input.touches[i].position;
			}
		}
	}

	// Update is called once per frame
	void LateUpdate () 
    {
        CameraFollowRunner cameraFollowRunner = Camera.main.GetComponent<CameraFollowRunner>();
        if (cameraFollowRunner != null && cameraFollowRunner.following)
        {
            updateMouseButtonJustPressed();
            updateMouseButtonJustReleased();
            updateMouseButtonDown();

            updateClick();
            updateJump(); //Careful here if you want to update the jump BEFORE the reset for IgnoreInputs manual reset.

            // Removal waits until every update has read the entries, so a lifted finger still
            // registers as released and as a possible click.
            touchInfos.RemoveAll(x => (x.toDestroy == true));
        }
	}

    
    void OnDestroy()
    {
        // Static fields outlive this component, so this anchor reference is dropped here. The
        // other static flags keep their last values.
        LastRopeAnchorTouched = null;
    }
}
