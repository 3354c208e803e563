/*
 * Gives the migi its own timed attack. LaunchAttack spawns or repositions a single attack object
 * at AttackPositionOffset, loading damage and crit rolled from characteristics. IsAttacking then
 * stays true for AttackStunTime seconds, and MigiController reads it through CanAttack.
 */
using UnityEngine;

public class MigiAttackController : MonoBehaviour
{
    public GameObject AttackPrefab;
    public float AttackStunTime;

    private GameObject Attack;
    private float timer;

    public bool AllowAttack = true;

    public Vector3 AttackPositionOffset = Vector3.zero;
    public float AttackExpulseForce = 15;

    public Characteristics characteristics;

    public bool IsAttacking { get; private set; }

	void Awake()
    {
        IsAttacking = false;
        // MigiController.Start overwrites this with the player's characteristics after Awake, so
        // damage rolls use the player's stats.
        characteristics = GetComponent<Characteristics>();
    }

    public void LaunchAttack()
    {
        // With AllowAttack false the call does nothing, and IsAttacking keeps its previous value.
        if (!AllowAttack)
            return;

        IsAttacking = true;

        if (Attack == null)
        {
            Attack = Instantiate(AttackPrefab, transform.position + AttackPositionOffset, Quaternion.identity) as GameObject;
        }
        else
        {
            Attack.transform.position = transform.position + AttackPositionOffset;
            Attack.transform.rotation = Quaternion.identity;
        }

        bool didCrit = false;
        int damage = characteristics.GetDamage(out didCrit);
        Attack.GetComponent<GenericAttack>().InitAttackValues(damage, didCrit, AttackExpulseForce);
        timer = 0;
    }

    public bool CanAttack { get { return !IsAttacking; } }

    void RecoverFromAttack()
    {
        IsAttacking = false;
    }

    void Update()
    {
        if (IsAttacking)
        {
            timer += Time.deltaTime;

            if (timer >= AttackStunTime)
            {
                RecoverFromAttack();
            }
        }
    }
}
