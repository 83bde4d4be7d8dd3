/*
 * Special attack that costs endurance and damages each opposing animal inside a trigger collider.
 * Update makes it available only while the AttackAbility is active. Act pays enduranceCost, starts
 * a 10 second cooldown and the animation, and deals 15 plus 5 per level to each target that has
 * Health. When the player lands a kill, it pays money and advances missions by the kind of animal.
 */
using UnityEngine;

public class SuperAttackAbility : ActiveAbility
{
	public PlayerTriggerCollider triggerCollider;
	public float enduranceCost = 25;
	AttackAbility attackAbility;
	Endurance endurance;
	public ParticleSystem SuperParticle;
	public ParticleSystem particle;

	public override void AbilityStart()
	{
		base.AbilityStart();

		attackAbility = GetAbility<AttackAbility>();
		endurance = GetAbility<Endurance>();
	}

	protected override void Update()
	{
		base.Update();
		if (attackAbility.active)
		{
			// Registers itself as its own activator while the base attack is active and removes
			// that otherwise.
			AddActivator(this);
		}
		else
		{
			RemoveActivator(this);
		}
	}


	public override void Act()
	{
		base.Act();

		// If Change returns false, nothing below runs, including the cooldown.
		if (endurance.Change(-enduranceCost))
		{
			if (playerAbility)
			{
				if (particle != null)
				{
					particle.Play();
				}
				animal.audioSource.PlayOneShot(actionSound);
			}

			buttonCoolDown.SetTimer(10);

			animal.animator.SetTrigger("specialAttack");
			if (SuperParticle != null)
				SuperParticle.Play(true);
			foreach (var go in triggerCollider.collidedObjects)
			{
				if (go == null) continue;
				var an = go.GetComponent<Animal>();
				if (an != null && an.side != animal.side)
				{
					var health = an.GetAbility<Health>();
					if (health != null)
					{
					    //ДАМАГ СУПЕР АТАКА
					    if (health.ApplyDamage(15+level*5, true))
					    {
							if (playerAbility)
							{
								// No AgressiveAbility, or having NeutralAbility, counts as
								// peaceful and pays 25; a boss pays 100 and advances both predator
								// and boss tasks; any other kill pays 50.
								if (an.GetAbility<AgressiveAbility>() == null)
								{
									LANRIDOR.GameManager.Instance.AddMoney(25);
									Mission.Progress(TaskType.KillPeacefulAnimal);
								}
								else if (an.GetAbility<NeutralAbility>() != null)
								{
									LANRIDOR.GameManager.Instance.AddMoney(25);
									Mission.Progress(TaskType.KillPeacefulAnimal);
								}
								else if (an.GetAbility<BossAbility>() != null)
								{
									LANRIDOR.GameManager.Instance.AddMoney(100);
									Mission.Progress(TaskType.KillPredator);
									Mission.Progress(TaskType.KillBoss);
								}
								else
								{
									LANRIDOR.GameManager.Instance.AddMoney(50);
									Mission.Progress(TaskType.KillPredator);
								}
							}
					    }
						
						if (playerAbility && !an.CompareTag("food"))
						{
							attackAbility.ShowEnemyHealth(health.Value/health.maxValue);
						}
					}
				}
			}
		}
	}
}
