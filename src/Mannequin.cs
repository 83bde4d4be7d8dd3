using UnityEngine;

public class Mannequin : MonoBehaviour
{
    public CustomizeAbillity mainCustomize;

    /// <summary>
    /// Puts a copy of GamePrefabs' mannequin under the item.
    /// </summary>
    public static void CreateMannequin(AgesShopItem item)
    {
        var go = Instantiate(GamePrefabs.Instance.mannequin, item.transform.position, Quaternion.identity);
        go.transform.parent = item.transform;
        item.mannequin = go.GetComponent<Mannequin>();
    }
}
