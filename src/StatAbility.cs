using UnityEngine;

/// <summary>
/// A value kept within 0..maxValue and shown on statBar. Falling under a fifth of maxValue calls
/// OnLowValue; climbing back calls OnNormalValue, so the two always come in pairs.
/// </summary>
public class StatAbility : PassiveAbility
{
    public float maxValue = 100;
    public StatBar statBar;

    private float value;
    private bool low;

    public float Value
    {
        get { return value; }
        set
        {
            this.value = Mathf.Clamp(value, 0, maxValue);
            if (statBar != null)
            {
                statBar.MaxValue = maxValue;
                statBar.Fill = this.value;
            }

            bool isLow = this.value < maxValue * 0.2f;
            if (isLow == low)
                return;
            low = isLow;
            if (low)
                OnLowValue();
            else
                OnNormalValue();
        }
    }

    public override void AbilityStart()
    {
        base.AbilityStart();
        UpdateToMaxValue();
    }

    public void UpdateToMaxValue()
    {
        Value = maxValue;
    }

    /// <summary>
    /// Each level adds 10 to a base of 100.
    /// </summary>
    public override void UpdateLevel()
    {
        base.UpdateLevel();
        maxValue = 100 + level * 10;
    }

    protected virtual void OnLowValue()
    {
    }

    protected virtual void OnNormalValue()
    {
    }
}
