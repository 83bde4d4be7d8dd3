/*
 * Shows a value against a maximum on a UI Image: setting either property sets fillAmount to Fill /
 * MaxValue. A maximum of 0 or less gives 0, and the ratio is not clamped here.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Its image fills Fill / MaxValue.
/// </summary>
public class StatBar : MonoBehaviour
{
    private float fill;
    private float maxValue = 1;

    public float Fill
    {
        get { return fill; }
        set { fill = value; UpdateImage(); }
    }

    public float MaxValue
    {
        get { return maxValue; }
        set { maxValue = value; UpdateImage(); }
    }

    void UpdateImage()
    {
        // The first Image under this object takes the ratio, even if it is inactive; for example,
        // Fill 3 with MaxValue 4 gives 0.75.
        GetComponentInChildren<Image>(true).fillAmount = maxValue > 0 ? fill / maxValue : 0;
    }
}
