using UnityEngine;

public class Food : MonoBehaviour
{
    /// <summary>
    /// The item's Food, added when it has none.
    /// </summary>
    public static Food Check(GameObject item)
    {
        var food = item.GetComponent<Food>();
        if (food == null)
            food = item.AddComponent<Food>();
        return food;
    }
}
