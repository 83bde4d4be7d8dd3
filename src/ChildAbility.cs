using UnityEngine;

/// <summary>
/// A child starves when starvingTime passes since its birth (or its last feeding) before it grows
/// up; then the whole brood dies.
/// </summary>
public class ChildAbility : PassiveAbility
{
    public MakeChildAbility parent;
    public Animal parentFemale;
    public Transform home;
    public float childsBirthTime;
    public float starvingTime = 60;

    private bool grown;

    public override void AbilityStart()
    {
        base.AbilityStart();
        childsBirthTime = Time.time;
    }

    public override void Act()
    {
        base.Act();
        if (grown)
            return;

        float timeLeft = childsBirthTime + starvingTime - Time.time;
        parent.childsTimerBar.MaxValue = starvingTime;
        parent.childsTimerBar.Fill = timeLeft;
        if (timeLeft <= 0)
            parent.AllDie();
    }

    public void GrowUp()
    {
        grown = true;
        parent.RemoveDeactivator(this);
    }
}
