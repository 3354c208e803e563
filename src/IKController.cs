/*
 * Owns the right-hand IK target transform and forwards activation to every IKAnimator of the
 * current model. The target is either placed once from vectors or, after the two-transform
 * overload, moved each Update to To, facing away from From. The enabled flag follows the active
 * state, so Update only runs while IK is on.
 */
using UnityEngine;

public class IKController : MonoBehaviour
{
    bool ikActive = false;
    public Transform rightHandObj = null;

    Transform From;
    Transform To;
	ModelController modelController;

    // Use this for initialization
	void Awake()
	{
		modelController = GetComponent<ModelController>();
	}

    void Start()
    {
        // Stays disabled until SetIKActive(true) turns it on.
        enabled = false;
    }
    public void SetIKTarget(Vector3 newTarget, Vector3 forward)
    {

        rightHandObj.position = newTarget;
        rightHandObj.forward = forward.normalized;
        // Clearing the pair stops Update from overwriting this fixed placement.
        From = null;
        To = null;
    }

    public void SetIKTarget(Transform transformFrom, Transform transformTarget)
    {
        From = transformFrom;
        To = transformTarget;
    }

    void Update()
    {
        if (From != null && To != null)
        {
            rightHandObj.position = To.position;
            rightHandObj.forward = To.position - From.position;
        }
    }

    public void SetIKActive(bool isActive, float timer = 0f)
    {
        ikActive = isActive;
        enabled = ikActive;
        
		foreach(IKAnimator anim in modelController.ModelHelper.IKAnimators)
		{
			anim.SetIKActive(isActive, timer);
		}
    }
}
