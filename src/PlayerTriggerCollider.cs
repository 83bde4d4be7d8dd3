using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps what is in the trigger and tells every checker what enters and leaves.
/// </summary>
public class PlayerTriggerCollider : MonoBehaviour
{
    public List<Ability> itemCheckers = new List<Ability>();
    public List<GameObject> collidedObjects = new List<GameObject>();

    void OnTriggerEnter(Collider other)
    {
        collidedObjects.Add(other.gameObject);
        foreach (var checker in itemCheckers)
            checker.CheckItem(other.gameObject);
    }

    void OnTriggerExit(Collider other)
    {
        collidedObjects.Remove(other.gameObject);
        foreach (var checker in itemCheckers)
            checker.UncheckItem(other.gameObject);
    }
}
