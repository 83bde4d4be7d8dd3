/*
 * Sleep at Home, or forced anywhere. The coroutine deactivates every other active ability, freezes
 * the rigidbody, fades to black and pauses the game for six real seconds. It then restores
 * sleepiness and full health and undoes the freezes. Home entering the trigger becomes an
 * activator, while ForcedSleep adds this ability itself as one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SleepAbility : ActiveAbility
{
    public Sprite sleepSprite;
    public PlayerTriggerCollider triggerCollider;

    public float sleepTime = 5;
    public float forcedSleepRegen = 30;

    private Sleepinness sleepiness;
    private Health health;

    private GameObject home;
    private List<Ability> disabledAbilities;

    public override void AbilityStart()
    {
        base.AbilityStart();
        health = GetAbility<Health>();
        sleepiness = GetAbility<Sleepinness>();

        triggerCollider.itemCheckers.Add(this);
        gameObject.SetActive(false);
    }

    public override void Act()
    {
        base.Act();
        // Voluntary sleep restores 10000 sleepiness, whereas ForcedSleep restores only
        // forcedSleepRegen.
        StartCoroutine(SleepCoroutine(10000));
    }

    public override bool CheckItem(GameObject item)
    {
        if (item.CompareTag("Home"))
        {
            home = item;
            AddActivator(home);
            return true;
        }
        return false;
    }

    public override void UncheckItem(GameObject item)
    {
        if (item.CompareTag("Home"))
        {
            RemoveActivator(home);
        }
    }

    public void ForcedSleep()
    {
        AddActivator(this);
        StartCoroutine(SleepCoroutine(forcedSleepRegen));
    }

    private IEnumerator SleepCoroutine(float sleepinnessRegen)
    {
        button.gameObject.SetActive(false);
        // The original constraints are saved so they can be restored after waking.
        var constraints = animal.rb.constraints;

        disabledAbilities = new List<Ability>();
        foreach (var ability in animal.abilities)
        {
            // Only abilities whose objects are active are deactivated and remembered, so abilities
            // that were already off stay off afterwards.
            if (ability != this && ability.gameObject.activeSelf)
            {
                disabledAbilities.Add(ability);
                ability.AddDeactivator(this);
            }
        }

        animal.rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY |
        RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;

        UIController.Instance.FadeTo(Color.black, 1f, true);

        yield return new WaitForSeconds(1.5f);

        // With timeScale at 0, the wait uses realtimeSinceStartup, because WaitForSeconds runs on
        // scaled time and would not advance.
        Time.timeScale = 0;
        UIController.Instance.ShowProgressBar(sleepSprite, 0, 1, sleepTime, true);
        float startTime = Time.realtimeSinceStartup;
        while (startTime + 6 > Time.realtimeSinceStartup)
            yield return 0;

        Time.timeScale = 1;

        UIController.Instance.FadeTo(new Color(0, 0, 0, 0), 1f, false);

        sleepiness.Regen(sleepinnessRegen);
        health.Value = health.maxValue;

        animal.rb.constraints = constraints;

        foreach (var ability in disabledAbilities)
        {
            ability.RemoveDeactivator(this);
        }

        // Only the self-activator is removed; a Home activator stays until UncheckItem.
        RemoveActivator(this);
    }
}
