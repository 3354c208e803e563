/*
 * Plays the migi's animations in one of two ways, chosen by IsCombinedModel: through every child
 * Animator for a combined model, or through a legacy Animation component otherwise. State names
 * come straight from the AnimationStates enum names, so each one must match a state or clip name
 * in the model.
 */
using UnityEngine;

public class MigiAnimationController : MonoBehaviour
{
    public enum AnimationStates
    {
        MigiRun,
        Jump,
        Attack,

        None,
    }

    public Animation AnimationComponent;
    private Animator[] Animators = new Animator[0];
    public bool IsCombinedModel = true;

    private AnimationStates currentstate = AnimationStates.None;

	void Awake()
    {
        if (!IsCombinedModel)
        {
            if (AnimationComponent == null)
                AnimationComponent = GetComponentInChildren<Animation>();

            if (AnimationComponent == null)
            {
                Debug.LogError("No animation component found for gameobject : " + this.gameObject.name);
            }
        }
        else
        {
            // Animators are gathered only for combined models; a non-combined model keeps none.
            Animators = GetComponentsInChildren<Animator>();
        }
    }

    public void SetRunSpeed(float speed)
    {
        // This has an effect only on combined models, since Animators stays empty otherwise.
        foreach (Animator animator in Animators)
        {
            animator.SetFloat("SpeedRatio", speed);
        }
    }

    public void PlayAnim(AnimationStates newState)
    {

        if (IsCombinedModel)
        {
            foreach (Animator animator in Animators)
            {
                // An Animator already in that state on layer 0 is skipped, so the clip does not
                // restart on every call.
                if (animator.GetCurrentAnimatorStateInfo(0).IsName(newState.ToString()))
                {
                    continue;
                }

                if (currentstate == AnimationStates.Attack)
                {
                    animator.Play(newState.ToString());
                }
                else
                {
                    animator.Play(newState.ToString());
                }
            }
        }
        else
        {
            // currentstate is tracked only on this legacy path.
            currentstate = newState;
            string animState = currentstate.ToString();
            if (animState != string.Empty)
            {
                AnimationComponent.Play(animState);
                // Legacy clips always play at double speed.
                AnimationComponent[animState].speed = 2;
            }
        }
    }
}
