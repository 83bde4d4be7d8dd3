/*
 * Stamina stat that regenerates on each Act, at a rate cut down by forward flight input, and that
 * other abilities spend through Change. Dropping to a low value halves the shared move speed
 * multiplier, and returning to normal doubles it back.
 */
using UnityEngine;

public class Endurance : StatAbility
{
    public float regenRate = 10;
    private MoveAbility moveAbility;
    private AttackAbility attackAbility;

    public override void AbilityStart()
    {
        moveAbility = GetAbility<MoveAbility>();
        attackAbility = GetAbility<AttackAbility>();
        base.AbilityStart();
    }

    public override void Act()
    {
        base.Act();
        float regenRate = this.regenRate;
        // Forward input above 0.5 stops regeneration entirely, and any smaller nonzero input
        // halves it, e.g. 10 becomes 5, before it is scaled by refreshTime.
        float forward = Mathf.Abs(GetAbility<FlyAbility>().newMoveDirection.z);
        if (forward > 0)
        {
            if (forward > 0.5f)
            {
                regenRate = 0;
            }
            else
            {
                regenRate /= 2;
            }
        }
        Value += regenRate * refreshTime;
    }

    public bool Change(float change)
    {
        // A change that would reach zero or below clamps the value to zero and returns false, so
        // callers can refuse the action.
        if (Value + change <= 0)
        {
            Value = 0;
            return false;
        }
        if (active)
            Value += change;
        return true;
    }

    protected override void OnLowValue()
    {
        base.OnLowValue();
        moveAbility.speedMultiplyer *= 0.5f;
    }

    protected override void OnNormalValue()
    {
        base.OnNormalValue();
        if (moveAbility != null)
            moveAbility.speedMultiplyer *= 2;
    }
}
