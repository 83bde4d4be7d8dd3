/*
 * Sprint toggle that multiplies every FlyAbility speed by the current level's factor while active,
 * and drains Endurance on each Act. Enable and Disable must be paired, because Disable divides by
 * the same factor that Enable multiplied. The ability starts deactivated by itself, and removing
 * that deactivator is what turns sprinting on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SprintAbility : PassiveAbility
{
    public Button button;
    public float[] perLevelSpeedMultipliers;
    public float enduranceDecrease = 5;
    public GameObject trail;
    private List<FlyAbility> moveAbilities;
    private Endurance endurance;

    private bool disableLowEnd;

    private float startTime;

    public override void AbilityStart()
    {
        base.AbilityStart();
        if(inMenu)
        {
            gameObject.SetActive(false);
            return;
        }
        moveAbilities = GetAbilities<FlyAbility>();
        endurance = GetAbility<Endurance>();

        AddDeactivator(this);
    }

    private void Update()
    {
        if (playerAbility)
        {
            // For the player, endurance at or below 5 disables the button and ends sprinting. The
            // button becomes usable again above 5.
            if (endurance.Value <= 5)
            {
                button.interactable = false;
                Disable();
            }
            else
                button.interactable = true;
        }
    }

    public void Enable()
    {
        if (!active)
        {
            if (endurance.Value > 0)
            {
                RemoveDeactivator(this);
                if (trail != null)
                    trail.SetActive(true);
                foreach (var a in moveAbilities)
                {
                    // perLevelSpeedMultipliers must have an entry for the current level.
                    a.speedMultiplyer *= perLevelSpeedMultipliers[level];
                    a.Up(true);
                }
            }
        }
    }

    public void Disable()
    {
        if (active)
        {
            AddDeactivator(this);
            if (trail != null)
                trail.SetActive(false);
            foreach (var a in moveAbilities)
            {
                a.speedMultiplyer /= perLevelSpeedMultipliers[level];
                a.Up(false);
            }
        }
    }

    public override void Act()
    {
        base.Act();
        if (inMenu)
            return;
        if (active)
        {
            // The drain is enduranceDecrease times refreshTime, e.g. 5 * 0.1 = 0.5 per Act.
            endurance.Value -= enduranceDecrease * refreshTime;
        }
        if (endurance.Value <= 0)
        {
            Disable();
        }
    }
}
