using System.Collections;
using UnityEngine;

/// <summary>
/// Acts every refreshTime seconds of game time while active.
/// </summary>
public class PassiveAbility : Ability
{
    public override void AbilityStart()
    {
        base.AbilityStart();
        StartCoroutine(ActCoroutine());
    }

    IEnumerator ActCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(refreshTime);
            if (active)
                Act();
        }
    }
}
