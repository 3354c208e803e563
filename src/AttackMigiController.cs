/*
 * Handles the separated style. An attack press launches the migi: launch particles play, the arm
 * renderer is hidden, the Migi prefab is spawned and given this component through
 * MigiController.LaunchMigi, and a timer UI appears. It is called back by a second press, by the
 * timer reaching MaxSeparationTime, or when the level finishes. The spawned MigiController then
 * flies home and calls OnMigiBack, which restores the arm, hides the UI and destroys the spawned
 * object.
 */
using UnityEngine;

public class AttackMigiController : MonoBehaviour 
{
    public bool IsMigiAttached = true;

    public float MaxSeparationTime = 20;
    public GameObject Migi;
    public GameObject MigiLaunchFX;
    public GameObject MigiGetFX;

    public bool ignoreInput = false;

    MigiController migiController;
    PlayerDeathController deathController;
    ModelController modelController;
    float timer;

    void Awake()
    {
        modelController = GetComponent<ModelController>();
    }

	void Start() 
    {
        deathController = GetComponent<PlayerDeathController>();
	}

    void OnLevelWasLoaded(int level)
    {
        ForceKillMigi();
    }

    public void OnLevelFinished()
    {
        if (!IsMigiAttached)
            CallMigi();
    }

    void LaunchMigi()
    {
        if (IsMigiAttached && MigiLaunchFX != null)
        {
            foreach (ParticleSystem particles in MigiLaunchFX.GetComponentsInChildren<ParticleSystem>())
            {
                particles.Play();
            }
        }

        // The flag is cleared after the particle check, so the launch particles play only when
        // launching from the attached state.
        IsMigiAttached = false;

        if (modelController.ModelHelper.ArmRenderer != null)
            modelController.ModelHelper.ArmRenderer.gameObject.SetActive(false);

        GameObject migi = Instantiate(Migi, transform.position, Quaternion.identity) as GameObject;

        migiController = migi.GetComponent<MigiController>();
        migiController.LaunchMigi(this);

        timer = 0;

        //UI
        UIManager.GetInstance.MigiTimerUI.SetVisible();
    }

    public void CallMigi()
    {
        UIManager.GetInstance.MigiTimerUI.SetInvisible();
        migiController.BackToOwner();
    }

    public void OnMigiBack()
    {
        // This is checked before IsMigiAttached is set below, so ForceKillMigi on an already
        // attached migi skips the pickup particles.
        if (!IsMigiAttached && MigiGetFX != null)
        {
            foreach (ParticleSystem particles in MigiGetFX.GetComponentsInChildren<ParticleSystem>())
            {
                particles.Play();
            }
        }

        if (modelController.ModelHelper.ArmRenderer != null)
            modelController.ModelHelper.ArmRenderer.gameObject.SetActive(true);

        UIManager.GetInstance.MigiTimerUI.SetInvisible();

        if (migiController != null)
        {
            Destroy(migiController.gameObject);
        }

        IsMigiAttached = true;
    }

    public void ForceKillMigi()
    {
        OnMigiBack();
    }

	void Update () 
    {
        if (deathController.IsDead)
            return;

        if (!IsMigiAttached)
        {
            timer += Time.deltaTime;

            // The first argument is the remaining fraction and the second is the seconds left. For
            // example, 5 s into a 20 s limit gives 0.75 and 15.
            UIManager.GetInstance.MigiTimerUI.SetValue((1 - (timer / MaxSeparationTime)), MaxSeparationTime - timer);

            if (timer >= MaxSeparationTime)
            {
                CallMigi();
            }
        }

        // The press is ignored while the pointer hovers a UI object, so tapping an on-screen
        // button neither launches nor recalls the migi.
        if (!ignoreInput && RunnerInputManager.AttackButtonJustPressed && (UICamera.hoveredObject == null))
        {
            if (IsMigiAttached)
            {
                LaunchMigi();
            }
            else
            {
                CallMigi();
            }
        }
	}

    public void CancelAttack()
    {
        ForceKillMigi();
    }
}
