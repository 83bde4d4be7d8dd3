using UnityEngine;

public class GrabAbility : ActiveAbility
{
    /// <summary>
    /// An item tagged "food" becomes an activator.
    /// </summary>
    public override bool CheckItem(GameObject item)
    {
        if (!item.CompareTag("food"))
            return false;
        AddActivator(item);
        return true;
    }
}
