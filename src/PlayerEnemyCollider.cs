/*
 * Turns the player's trigger contacts into combat results. OnTriggerEnter ignores contacts while
 * the player is dead and passes enemy bodies to OnCollideWithEnemy and enemy attacks to
 * OnCollideWithEnemyAttack. Both paths subtract HP through Characteristics and then start a
 * blinking invincibility window of InvincibleTime seconds, but only while the player is not
 * already invincible. Touching an enemy from above while falling counts as stepping on it and
 * costs the player no HP.
 */
using UnityEngine;

public class PlayerEnemyCollider : MonoBehaviour
{
    PlayerAnimationController animController;
    Characteristics characteristics;
    InvincibilityController invincibilityController;
    PlayerItemController playerItemController;
    PlayerController playerController;
    PlayerDeathController deathController;
    public float InvincibleTime = 2.0f;
    public float EnemyDamageFactor = 1f;
    public bool IsInvincibleToEnemies;

	void Awake ()
    {
        animController = GetComponent<PlayerAnimationController>();
        characteristics = GetComponent<Characteristics>();
        invincibilityController = GetComponent<InvincibilityController>();
        playerController = GetComponent<PlayerController>();
        playerItemController = GetComponent<PlayerItemController>();
        deathController = GetComponent<PlayerDeathController>();
	}

    void OnCollideWithEnemyAttack(GameObject enemyAttack)
    {

        if (!invincibilityController.IsInvicible)
        {
            Common.SoundMaster.PlaySound("SE/se_006");
            animController.PlayAnim(PlayerAnimationController.AnimationStates.Hit, 0.2f);
            characteristics.SubHP(enemyAttack.GetComponent<GenericAttack>().AttackPower, enemyAttack.GetComponent<GenericAttack>().IsCritical, true);
            invincibilityController.SetInvincible(InvincibleTime, InvincibilityController.InvincibleFeedbacks.Blink);
        }
    }

    void OnCollideWithEnemy(GameObject enemy)
    {
        AIBase.EnemyTypes enemyType = enemy.GetComponent<AIBase>().Type;
        if (enemyType == AIBase.EnemyTypes.Chest || enemyType == AIBase.EnemyTypes.Dummy)
            return;

        bool normal = true;

        //踏みつけ検知
        Vector3 enemyDir = enemy.transform.position - transform.position;
        float enemyDotUp = Vector3.Dot(Vector3.down, enemyDir.normalized);
        // Stepping means the enemy lies within 60 degrees of straight down (dot above 0.5), is
        // less than 0.7 units ahead in x, and the player is falling; e.g. an enemy offset of (0.3,
        // -2) gives a dot of about 0.99.
        bool IsStepping = enemyDotUp > 0.5f && enemyDir.x < 0.7f && rigidbody.velocity.y < 0;

        if (!invincibilityController.IsInvicible && !IsInvincibleToEnemies && !IsStepping)
        {
            // normal stays true unless the player took damage in this contact, and it is passed on
            // to the enemy's ForceDeath.
            normal = false;
            animController.PlayAnim(PlayerAnimationController.AnimationStates.Hit, 0.2f);
            bool isCritical;
            int damage = enemy.GetComponent<Characteristics>().GetDamage(out isCritical);
            damage = Mathf.CeilToInt(damage * EnemyDamageFactor);
            // The defence bonus is taken off after scaling, both rounded up, and the result is
            // clamped at 0; e.g. 10 with factor 1.5 gives 15, a 0.2 bonus removes 3, leaving 12.
            damage -= Mathf.CeilToInt(damage * BattleCardManager.GetBonusRate(BattleCardManager.CardTarget.DefUpAgainstEnemy));
            damage = Mathf.Max(damage, 0);
            characteristics.SubHP(damage, isCritical, true);
            invincibilityController.SetInvincible(InvincibleTime, InvincibilityController.InvincibleFeedbacks.Blink);
        }

        //ボスと障害物以外: 無敵なら即死、そうでなければダメージ
        if (enemyType != AIBase.EnemyTypes.Boss && enemyType != AIBase.EnemyTypes.Obstacle)
        {
            // Reads the invincibility state after any SetInvincible call made above in this same
            // contact.
            if (invincibilityController.IsInvicible || IsInvincibleToEnemies)
            {
                enemy.GetComponent<EnemyDeathController>().ForceDeath(normal);
            }
            else
            {
                enemy.GetComponent<AIBase>().GiveDamageFromPlayer(1, false, 17f);
            }
        }
    }


	void OnTriggerEnter (Collider collider)
    {
        if(deathController.IsDead)
            return;
        if (collider.gameObject.layer == 20)
        {
            OnCollideWithEnemy(collider.gameObject.transform.parent.gameObject);
        }
        else if (collider.gameObject.layer == GenericAttack.EnemyAttackLayer)
        {
            GameObject atk = collider.gameObject;

            // The collider may sit on a child of the attack object, so this walks up the parents
            // until it reaches the object that holds the GenericAttack, or the root.
            while(atk.GetComponent<GenericAttack>() == null)                                //本体が出るまでループ
            {
                if(atk.transform.parent == null)
                    break;
                atk = atk.transform.parent.gameObject;
            }
                
            OnCollideWithEnemyAttack(atk);
        }
	}
}
