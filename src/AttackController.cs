/*
 * Reads the player's attack style from PlayerCharacteristics, forcing NEAR in tutorial mode, and
 * each frame enables input only on the controller that matches it. SwitchStyle cycles NEAR, RANGED
 * and SEPARATED, and SetStyle plays a coloured switch effect. CancelAttack passes the cancel on to
 * all three controllers. The controller references are fetched in Start after UpdateAttackStyle,
 * so Update relies on all three components being on this object.
 */
using UnityEngine;

public class AttackController : MonoBehaviour 
{
    public enum AttackStyle{
        NEAR = 0,
        RANGED,
        SEPARATED,
        // The style whose attacks come from the attack button.
        Common = NEAR,
    }

    public AttackStyle CurrentStyle { get; private set; }

    public bool ignoreInput = false;

    AttackNearController nearController;
    AttackRangedController rangedController;
    AttackMigiController migiController;

    void Start()
    {
        UpdateAttackStyle();

        nearController = GetComponent<AttackNearController>();
        rangedController = GetComponent<AttackRangedController>();
        migiController = GetComponent<AttackMigiController>();
    }

    public void UpdateAttackStyle()
    {
        PlayerCharacteristics characteristics = GetComponent<PlayerCharacteristics>();
        CurrentStyle = characteristics.LoadedAttackStyle;

        if (TutorialManager.IsInTutorialMode)
        {
            CurrentStyle = AttackStyle.NEAR;
        }

        UIManager.GetInstance.ActionButtons.SetAttackStyle(CurrentStyle);
        UIManager.GetInstance.PlayerInfosUI.RefreshDisplay();
    }

    void Update()
    {
        // Each controller ignores input unless its style is active; when ignoreInput is set, all
        // three ignore input.
        nearController.ignoreInput = (CurrentStyle != AttackStyle.NEAR) || ignoreInput;
        rangedController.ignoreInput = (CurrentStyle != AttackStyle.RANGED) || ignoreInput;
        migiController.ignoreInput = (CurrentStyle != AttackStyle.SEPARATED) || ignoreInput;

        // When the separated style is off or input is blocked while the migi is away, it is
        // removed at once through the same path as a normal return.
        if (migiController.ignoreInput && !migiController.IsMigiAttached)
        {
            migiController.ForceKillMigi();
        }
    }

    public void CancelAttack()
    {
        nearController.CancelAttack();
        rangedController.CancelAttack();
        migiController.CancelAttack();
    }

    public void SwitchStyle()
    {
        AttackStyle style = CurrentStyle;
        // Wraps with modulo 3, so SEPARATED (2) becomes 3 and then 0, which is NEAR.
        style = (AttackStyle)((int)style+1);
        style = (AttackStyle)((int)style % 3);

        SetStyle(style);
    }

    public void SetStyle(AttackStyle newStyle)
    {
        CurrentStyle = newStyle;

        Color color = PlayerEffects.PairStyleColor[CurrentStyle];
        GetComponent<PlayerEffects>().StartEffect(PlayerEffects.Effects.SwitchType, false,  color);
    }
}
