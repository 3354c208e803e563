using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An attack's hit box, pooled and armed again for each blow: while it lives (LifeTime, shortened
/// by TTLTimeScale) it moves along Direction and hurts each enemy it touches once. An enemy's
/// attack (layer 25) hurts the player instead, who reads AttackPower and IsCritical.
/// </summary>
public class GenericAttack : MonoBehaviour
{
	public const int EnemyAttackLayer = 25;

	public float LifeTime = 0.3f;
	public float Speed;
	public float TTLTimeScale = 1f;
	public Vector3 Direction = Vector3.right;
	public int AttackPower;
	public bool IsCritical;

	float expulseForce;
	float timer;
	List<AIBase> touched = new List<AIBase>();

	public void InitAttackValues(int damage, bool isCritical, float expulse)
	{
		AttackPower = damage;
		IsCritical = isCritical;
		expulseForce = expulse;
		timer = 0f;
		touched.Clear();
		gameObject.SetActive(true);
	}

	public void ForceDisable()
	{
		touched.Clear();
		gameObject.SetActive(false);
	}

	void Update()
	{
		transform.position += Direction * Speed * Time.deltaTime;
		timer += Time.deltaTime * Mathf.Max(TTLTimeScale, 0.01f);
		if (timer >= LifeTime)
		{
			ForceDisable();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (gameObject.layer == EnemyAttackLayer)
		{
			return;
		}
		AIBase enemy = other.GetComponent<AIBase>();
		if (enemy == null && other.transform.parent != null)
		{
			enemy = other.transform.parent.GetComponent<AIBase>();
		}
		if (enemy != null && !touched.Contains(enemy))
		{
			touched.Add(enemy);
			enemy.GiveDamageFromPlayer(AttackPower, IsCritical, expulseForce);
		}
	}
}
