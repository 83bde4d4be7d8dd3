using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The allies are listed by the scene; their count is saved as "alliesCount".
/// </summary>
public class GetAllysAbility : Ability
{
    public List<AllyAbility> allies = new List<AllyAbility>();
    public int alliesCount;

    public override void AbilityStart()
    {
        base.AbilityStart();
        alliesCount = PlayerPrefs.GetInt("alliesCount");
    }
}
