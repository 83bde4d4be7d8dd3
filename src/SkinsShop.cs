using System;
using UnityEngine;

public class SkinsShop : MonoBehaviour
{
    private static SkinsShop instance;

    public static SkinsShop Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SkinsShop>();
            }
            return instance;
        }
    }

    public int selectedSkin;

    public Skin[] skins;

    /// <summary>
    /// The ability levels a skin allows: minValue is its base, maxValue its cap.
    /// </summary>
    [Serializable]
    public class Skin
    {
        public int minValue;

        public int maxValue;
    }
}
