/*
 * Models breath: each Act below the animal's water level drains Value by lowingSpeed times the
 * refresh interval. Above it, Value refills by recoverySpeed and breath particles show for 2
 * seconds while not full. At exactly 0 a 2 second suffocation timer counts down, then Health loses
 * damageSpeed per refresh.
 */
using System.Collections;
using UnityEngine;

public class WaterStat : StatAbility
{
	public float lowingSpeed = .5f;

	public float recoverySpeed = 10f;

	public float damageSpeed = .3f;

	public PlayerTriggerCollider breathCollider;

	public GameObject breathParticles;

	private Health health;

	float suffocationTimer = 2f;

	public override void AbilityStart()
	{
		base.AbilityStart();
		health = GetAbility<Health>();
	}

	public override void Act()
	{
		base.Act();

		if (animal.transform.position.y < animal.waterLevel)
		{
			Value -= lowingSpeed * refreshTime;
			if (statBar)
			{
				statBar.gameObject.SetActive(true);
			}
		}
		else
		{
			Value += recoverySpeed;
			if (Value >= maxValue)
			{
				if (statBar)
				{
					statBar.gameObject.SetActive(false);
				}
			}
			else if (breathParticles != null && !breathParticles.activeSelf)
			{
				StartCoroutine(breath());
			}
			// Surfacing resets the grace period before suffocation damage.
			suffocationTimer = 2f;
		}
		if (Value == 0)
		{
			suffocationTimer -= refreshTime;
		}

		if (suffocationTimer <= 0)
		{
			health.ApplyDamage(damageSpeed * refreshTime, false);
		}
	}

	IEnumerator breath()
	{
		breathParticles.SetActive(true);

		yield return new WaitForSeconds(2);

		breathParticles.SetActive(false);
	}
}
