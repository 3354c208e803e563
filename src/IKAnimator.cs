/*
 * Blends the Animator's right-hand IK goal toward rightHandObj, fading the weight in and out
 * inside OnAnimatorIK. SetIKActive either switches at once or, with a positive timer, delays the
 * switch by that many seconds.
 */
using UnityEngine;

public class IKAnimator : MonoBehaviour
{
    Animator animator;
    public bool ikActive = false;
    public Transform rightHandObj = null;

    float weight = 0;
    bool targetActiveState = false;
    float targetTimer;
    
    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
    }

	public void SetIKActive(bool isActive, float timer)
    {
		if(timer <= 0)
		{
			ikActive = isActive;
			targetTimer = 0;
		}
		else
		{
			targetTimer = timer;
			targetActiveState = isActive;
		}
	}

    void OnAnimatorIK(int layerIndex)
    {
		if(targetTimer > 0)
		{
			// The delay only counts down while Unity is calling OnAnimatorIK.
			targetTimer -= Time.deltaTime;

			if(targetTimer <= 0)
			{
				ikActive = targetActiveState;
			}
		}

        if (animator)
        {
            if (ikActive)
            {
                if (weight < 1.0f)
                {
                    // Fades in at 5 per second (full in 0.2 s) and out at 2 per second (zero after
                    // 0.5 s).
                    weight += Time.deltaTime * 5;
                }
                weight = Mathf.Clamp(weight, 0, 1.0f);
            }
            else
            {
                if (weight > 0)
                {
                    weight -= Time.deltaTime * 2;
                }
                weight = Mathf.Clamp(weight, 0, 1.0f);
                
            }

            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, weight);
            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, weight);
			// Weights are written even without rightHandObj; only the goal position and rotation
			// are skipped then.
			if(weight > 0 && rightHandObj != null)
			{
				animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandObj.position);
				animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandObj.rotation);
			}
        }
    }
}
