using UnityEngine;

/// <summary>
/// Drains one point a second; at 0 the animal falls asleep.
/// </summary>
public class Sleepinness : StatAbility
{
    public override void Act()
    {
        base.Act();
        Value -= refreshTime;
        if (Value == 0)
            GetAbility<SleepAbility>().ForcedSleep();
    }

    public void Regen(float amount)
    {
        Value += amount;
    }
}
