using UnityEngine;

public class AllyAbility : Ability
{
    public bool isAlly;
    public bool iFuckedWithYou;

    /// <summary>
    /// Becomes the leader's ally and follows it.
    /// </summary>
    public void SetAlly(Animal leader)
    {
        isAlly = true;
        GetAbility<PathFindAbility>().target = leader.transform;
    }
}
