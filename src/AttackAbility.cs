/*
 * Registers with the shared trigger at start, so every object entering it passes through
 * CheckItem. An animal of another side that has Health becomes an activator and turns the ability
 * and its button on until it leaves.
 */
using UnityEngine;

/// <summary>
/// Animals of another side that have Health and are in the trigger are its activators.
/// </summary>
public class AttackAbility : ActiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public StatBar enemyHealthBar;

    public override void AbilityStart()
    {
        base.AbilityStart();
        // Registered at start, by which time Animal.Awake has already set animal.
        triggerCollider.itemCheckers.Add(this);
    }

    public override bool CheckItem(GameObject item)
    {
        var enemy = item.GetComponent<Animal>();
        if (enemy != null && enemy.side != animal.side && enemy.GetAbility<Health>() != null)
        {
            AddActivator(item);
            return true;
        }
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        base.UncheckItem(item);
        // An object that was never added leaves the activators unchanged.
        RemoveActivator(item);
    }

    public void ShowEnemyHealth(float fraction)
    {
        enemyHealthBar.gameObject.SetActive(true);
        // With a maximum of 1, fraction runs from 0 to 1; e.g. 0.25 shows a quarter.
        enemyHealthBar.MaxValue = 1;
        enemyHealthBar.Fill = fraction;
    }
}
