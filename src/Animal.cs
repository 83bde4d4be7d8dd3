/*
 * Gathers its abilities once, in Awake, and gives each one a back reference to this animal.
 * GetAbility and GetAbilities then search that list by type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the abilities found on its children and hands each its animal.
/// </summary>
public class Animal : MonoBehaviour
{
    public List<Ability> abilities;
    public Animator animator;
    public AudioSource audioSource;
    public Rigidbody rb;
    public GameObject mapMark;
    public int side;
    public float waterLevel;

    void Awake()
    {
        // The true argument includes inactive children, and the search also covers the animal's
        // own object.
        abilities = new List<Ability>(GetComponentsInChildren<Ability>(true));
        foreach (var ability in abilities)
        {
            ability.animal = this;
            // True only when this animal is a Player.
            ability.playerAbility = this is Player;
        }
    }

    public T GetAbility<T>() where T : Ability
    {
        foreach (var ability in abilities)
        {
            // Subclasses match too, so the first match in list order is returned, or null when
            // none match.
            if (ability is T found)
                return found;
        }
        return null;
    }

    public List<T> GetAbilities<T>() where T : Ability
    {
        var found = new List<T>();
        foreach (var ability in abilities)
        {
            if (ability is T a)
                found.Add(a);
        }
        return found;
    }
}
