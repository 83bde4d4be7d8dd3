/*
 * Holds the prototype objects used at runtime, found on first use through Instance and cached;
 * e.g. Mannequin.CreateMannequin copies mannequin.
 */
using UnityEngine;

public class GamePrefabs : MonoBehaviour
{
    private static GamePrefabs instance;

    public static GamePrefabs Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GamePrefabs>();
            }
            return instance;
        }
    }

    public GameObject DieEffect;
    public GameObject makeChildParticles;
    public GameObject childBot;
    public GameObject mannequin;
}
