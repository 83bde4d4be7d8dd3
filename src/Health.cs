/*
 * Tracks an animal's health as a StatAbility and handles damage, death and revival. ApplyDamage
 * lowers Value only while the ability is active, flashes the screen fader for the player, and
 * calls Die once Value falls to 0 or below. Die adds this as a deactivator to each of the animal's
 * abilities and freezes its position. For the player it ends the game; otherwise it schedules the
 * body's removal and updates the saved ally and child counts. Resurrect removes those
 * deactivators, clears the dead flag and refills Value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Health : StatAbility
{
	Coroutine damageFadeCoroutine;
	GetAllysAbility getAllysAbility;

	public AudioClip attackedSound;
	public AudioClip deathSound;
	public float lastDamage;

	public bool canBeFood = false;

	public override void AbilityStart()
	{
		base.AbilityStart();

		getAllysAbility = GetAbility<GetAllysAbility>();
	}

	public void Resurrect()
	{
		animal.animator.SetBool("dead", false);
		animal.animator.SetTrigger("die");

		foreach (var ability in animal.abilities)
		{
			ability.RemoveDeactivator(this);
		}

		var rigidbody = animal.GetComponent<Rigidbody>();
		rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

		UIController.Instance.damageFader.color = new Color(1f, 1f, 1f, 0f);

		Value = maxValue;
	}

	public bool ApplyDamage(float damage, bool isAttack, bool playSound = true)
	{
		// A hit when Value is 0 returns false and changes nothing.
		if (Value == 0)
		{
			return false;
		}

		if (active)
		{
			Value -= damage;
		}
		else
		{
			return false;
		}

		if (playerAbility)
		{
			if (getAllysAbility != null)
			{
				// For the player, each attack hit has a 10% chance to deal 9999 damage to one
				// random ally from GetAllysAbility.
				if (isAttack && Random.value < 0.1f)
				{
					var random = getAllysAbility.allies.RandomItem();
					if (random != null)
					{
						random.GetAbility<Health>().ApplyDamage(9999, true, true);
					}
				}
			}

			lastDamage = 10;

			if (damageFadeCoroutine != null)
			{
				StopCoroutine(damageFadeCoroutine);
			}
			// Restarting the coroutine resets the 0.3 second fade on every hit.
			damageFadeCoroutine = StartCoroutine(DamageFadeCoroutine());
		}

		if (Value <= 0)
		{
			Die();
			// True tells the caller this hit was the kill; SuperAttackAbility uses it to pay
			// rewards.
			return true;
		}

		if (playSound)
		{
			// Проигрываем звук болевого смещения
			if (isAttack)
			{
				if (animal.audioSource != null && attackedSound != null)
				{
					animal.audioSource.PlayOneShot(attackedSound);
				}
			}
		}

		return false;
	}

	public void Regen(float regen)
	{
		Value += regen;
	}
	public void Die()
	{
		animal.animator.SetBool("dead", true);
		animal.animator.SetTrigger("die");

		foreach (var ability in animal.abilities)
		{
			ability.AddDeactivator(this);
		}

		if (GamePrefabs.Instance.DieEffect != null)
		{
			var dieParticles = Instantiate(GamePrefabs.Instance.DieEffect, animal.transform.position, Quaternion.identity);
			Destroy(dieParticles, 8);
		}

		var rigidbody = animal.GetComponent<Rigidbody>();
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
		rigidbody.constraints = RigidbodyConstraints.FreezePositionX
			| RigidbodyConstraints.FreezePositionY
			| RigidbodyConstraints.FreezePositionZ
			;


		if (playerAbility)
		{
			LANRIDOR.GameManager.Instance.Lose();
		}
		else
		{
			// Non-player bodies are destroyed 120 seconds after death.
			Destroy(animal.gameObject, 2 * 60);

			var ally = GetAbility<AllyAbility>();
			if (ally != null)
			{
				var son = GetAbility<ChildAbility>();
				if (son != null)
				{
					// The child and ally counts are decremented and saved so the stored totals
					// follow deaths.
					son.parent.childsCount--;
					PlayerPrefs.SetInt("childsCount", son.parent.childsCount);
				}

				if (ally.isAlly)
				{
					// Вычисляем количество союзников
					var allysAbility = Player.Instance.GetAbility<GetAllysAbility>();

					allysAbility.allies.Remove(ally);
					allysAbility.alliesCount--;
					PlayerPrefs.SetInt("alliesCount", allysAbility.alliesCount);
				}
			}
			else
			{
				animal.gameObject.layer = 24;
			}
		}
	}

	IEnumerator DamageFadeCoroutine()
	{
		var t = Time.time + 0.3f;

		Color fadeColor = Color.white;
		fadeColor.a = 1;

		while (t > Time.time && fadeColor.a > 0)
		{
			// Progress goes from 0 to 1 over 0.3 seconds, so alpha falls from 1 to 0; 0.15 seconds
			// in, alpha is 0.5.
			float progress = (Time.time - (t - 0.3f)) / 0.3f;
			fadeColor.a = 1 - progress;
			UIController.Instance.damageFader.color = fadeColor;
			yield return 0;
		}

		// Sets the fader fully transparent after the loop, since the last frame may leave a small
		// alpha.
		fadeColor.a = 0;
		UIController.Instance.damageFader.color = fadeColor;
	}
}
