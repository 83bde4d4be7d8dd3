/*
 * Turns enemy animals reached through the player's trigger into food once their Health hits zero,
 * then hands them to EatAbility and, if present, GrabAbility. Living enemies wait in itemsToCheck
 * and are re-checked on each Act until they die, stop being food, are destroyed or leave the
 * trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class PredatorAbility : PassiveAbility
{
    public PlayerTriggerCollider triggerCollider;
    public bool playerCanMoveAnimals;
    List<Health> itemsToCheck;

    EatAbility eatAbility;
    GrabAbility grabAbility;
    public override void AbilityStart()
    {
        base.AbilityStart();
        eatAbility = animal.GetAbility<EatAbility>();
        grabAbility = GetAbility<GrabAbility>();
        triggerCollider.itemCheckers.Add(this);
        itemsToCheck = new List<Health>();
    }
    public override void Act()
    {
        base.Act();
        // Removal inside the foreach is followed by break, so at most one entry is pruned per Act,
        // and the rest are checked on the next one.
        foreach (var health in itemsToCheck)
        {
            if (health != null)
            {
                if (health.canBeFood)
                {
                    // A dead enemy is tagged as food and offered to eating and grabbing on each
                    // Act while it stays in the list.
                    if (health.Value == 0)
                    {
                        var food = health.animal;
                        food.tag = "food";
                        eatAbility.food = Food.Check(food.gameObject);
                        eatAbility.CheckItem(food.gameObject);
                        if (grabAbility != null)
                            grabAbility.CheckItem(food.gameObject);
                    }
                }
                else
                {
                    itemsToCheck.Remove(health);
                    break;
                }
            }
            else
            {
                itemsToCheck.Remove(health);
                break;
            }
        }
    }

    public override bool CheckItem(GameObject item)
    {
        // Only animals on a different side are considered. Dead ones are handed over at once and
        // return true, while living ones are queued for Act.
        var animalA = item.GetComponentInChildren<Animal>(true);
        if (animalA != null && animalA.side != animal.side)
        {
            var health = animalA.GetAbility<Health>();
            if (health != null)
            {
                if (health.Value == 0)
                {
                    animalA.tag = "food";
                    eatAbility.food = Food.Check(item);
                    eatAbility.CheckItem(item);
                    if (grabAbility != null)
                        grabAbility.CheckItem(item);
                    return true;
                }
                itemsToCheck.Add(health);
            }
        }
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        base.UncheckItem(item);
        // Leaving the trigger clears eatAbility.food only if the item was one of its activators.
        if (eatAbility.RemoveActivator(item))
        {
            eatAbility.food = null;
        }
        var animalA = item.GetComponentInChildren<Animal>(true);
        if (animalA != null && animalA.side != animal.side)
        {
            var health = animalA.GetAbility<Health>();
            if (health != null)
            {
                itemsToCheck.Remove(health);
            }
        }
    }
}
