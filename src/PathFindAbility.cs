using UnityEngine;

/// <summary>
/// Each Act closes a part of the way to the target, refreshTime of it per tick.
/// </summary>
public class PathFindAbility : PassiveAbility
{
    public Transform target;

    public override void Act()
    {
        base.Act();
        if (target == null)
            return;
        animal.transform.position = Vector3.Lerp(animal.transform.position, target.position, refreshTime);
    }
}
