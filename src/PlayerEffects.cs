/*
 * Plays visual effects attached to the player through a small registry: Awake stores one start
 * delegate and one stop delegate per Effects value, and StartEffect and StopEffect look the entry
 * up and keep an InstanceCount for each effect. An effect registered as single-instance starts
 * only while its count is zero, so a repeated Shield request does nothing until the shield is
 * stopped. Spawned particles are parented to PlayerParticleTarget so they follow the player;
 * Default instances are kept in a queue so each stop removes the oldest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerEffects : MonoBehaviour
{
    public readonly static Dictionary<AttackController.AttackStyle, Color> PairStyleColor = new Dictionary<AttackController.AttackStyle, Color>()
    {
        {AttackController.AttackStyle.NEAR, new Color(0.5019607843137255f, 0.0745098039215686f, 0.20392156862745098f)},
        {AttackController.AttackStyle.RANGED, new Color(0.43137254901960786f, 0f, 0.5254901960784314f)},
        {AttackController.AttackStyle.SEPARATED, new Color(0f, 0.25490196078431371f, 0.7411764705882353f)}
    };
    List<EffectFuncs> EffectList = new List<EffectFuncs>();
    public Transform PlayerParticleTarget;
    public GameObject ShieldObject;
    public GameObject HealFXPrefab;
    public GameObject SwitchStyleFXPrefab;
    public GameObject DefaultFXPrefab;
    List<GameObject> defaultFXInstances = new List<GameObject>();
    public enum Effects
    {
        Shield,
        Heal,
        SwitchType,
        Default
    }

    class EffectFuncs
    {
        public Effects Effect;
        public Action<object> StartAction;
        public Action StopAction;
        public bool CanHaveMultipleInstance;
        public int InstanceCount;
    }

    void InitEffectFuncs(Effects effect, Action<object> startAction, Action stopAction, bool canHaveMultipleInstance)
    {
        EffectFuncs funcs = new EffectFuncs();
        funcs.Effect = effect;
        funcs.StartAction = startAction;
        funcs.StopAction = stopAction;
        funcs.CanHaveMultipleInstance = canHaveMultipleInstance;
        EffectList.Add(funcs);
    }

	void Awake ()
    {
        InitEffectFuncs(Effects.Shield, StartEffect_Shield, StopEffect_Shield, false);
        InitEffectFuncs(Effects.Heal, StartEffect_Heal, StopEffect_Heal, true);
        InitEffectFuncs(Effects.SwitchType, StartEffect_SwitchStyle, StopEffect_SwitchStyle, true);
        InitEffectFuncs(Effects.Default, StartEffect_Default, StopEffect_Default, true);

        // Falls back to this object's transform so the effect starters have a parent; assign a
        // target in the inspector to attach effects elsewhere.
        if (PlayerParticleTarget == null)
        {
            PlayerParticleTarget = this.transform;
        }
	}

    void StartEffect_Shield(object param)
    {
        ShieldObject.SetActive(true);
        // Resetting the tween factor to 0 before playing forward restarts the fade-in even if the
        // shield was shown before.
        ShieldObject.GetComponent<TweenMeshAlpha>().tweenFactor = 0;
        ShieldObject.GetComponent<TweenMeshAlpha>().PlayForward();
    }

    void StopEffect_Shield()
    {
        ShieldObject.SetActive(false);
    }

    void StartEffect_Heal(object param)
    {
        GameObject heal = Instantiate(HealFXPrefab, PlayerParticleTarget.position, Quaternion.identity) as GameObject;
        heal.transform.parent = PlayerParticleTarget;
    }

    void StopEffect_Heal()
    {
    }

    void StartEffect_SwitchStyle(object param)
    {
        GameObject FX = Instantiate(SwitchStyleFXPrefab, PlayerParticleTarget.position, Quaternion.identity) as GameObject;
        FX.transform.parent = PlayerParticleTarget;

        if (param != null)
        {
            // param must be a boxed Color, otherwise the cast throws; null keeps the prefab's own
            // colour.
            FX.GetComponentInChildren<ParticleSystem>().startColor = (Color)param;
        }
    }

    void StopEffect_SwitchStyle()
    {

    }
    void StartEffect_Default(object param)
    {
        GameObject FX = Instantiate(DefaultFXPrefab, PlayerParticleTarget.position, Quaternion.identity) as GameObject;
        FX.transform.parent = PlayerParticleTarget;

        if (param != null)
        {
            FX.GetComponent<ParticleSystem>().startColor = (Color)param;
        }
        // Kept in spawn order so StopEffect_Default can destroy the oldest instance first.
        defaultFXInstances.Add(FX);
    }

    void StopEffect_Default()
    {
        if (defaultFXInstances.Count > 0)
        {
            Destroy(defaultFXInstances[0]);
            defaultFXInstances.RemoveAt(0);
        }
    }

    /// <summary> 指定のエフェクトを発動 </summary>
    public void StartEffect(Effects effect, bool isOneShot, object param = null)
    {
        EffectFuncs funcs = EffectList.Find(x => x.Effect == effect);
        if (funcs != null)
        {
            // The count rises on every successful start, so for multi-instance effects each start
            // needs a matching StopEffect to bring it back to zero.
            if (funcs.InstanceCount == 0 || funcs.CanHaveMultipleInstance)
            {
                funcs.StartAction(param);
                funcs.InstanceCount++;
            }
        }
    }

    /// <summary> 指定のエフェクトを停止 </summary>
    public void StopEffect(Effects effect)
    {
        EffectFuncs funcs = EffectList.Find(x => x.Effect == effect);
        if (funcs != null && funcs.InstanceCount > 0)
        {
            // The Heal and SwitchType stop actions are empty, so stopping them only lowers the
            // count; their spawned objects are not destroyed here.
            funcs.StopAction();
            funcs.InstanceCount--;
        }
    }
}
