/*
 * Holds the on/off state shared by every ability. UpdateActive recomputes active from whether
 * AbilityStart has run and from CanBeActive, which subclasses can narrow. Animal.Awake fills
 * animal and playerAbility, and GetAbility and GetAbilities go through that animal. The
 * UpdateActive call in the base AbilityStart is what first lets an ability turn active.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every ability. It is active while no deactivator is held; AbilityStart runs once, from
/// Start or from ForceStart, whichever comes first.
/// </summary>
public class Ability : MonoBehaviour
{
    public Animal animal;
    public int level;
    /// <summary>
    /// Seconds between ticks for passive abilities; PathFindAbility also uses it as its lerp
    /// fraction.
    /// </summary>
    public float refreshTime = 0.1f;
    public bool playerAbility;

    public bool inMenu
    {
        // Any other level index, such as the 1 that Scene sets, means not in a menu.
        get { return Application.loadedLevel == 0; }
    }

    public bool active { get; private set; }

    /// <summary>
    /// Each object is held at most once, so adding it twice needs only one removal.
    /// </summary>
    private List<object> deactivators = new List<object>();
    private bool started;

    void Start()
    {
        ForceStart();
    }

    public void ForceStart()
    {
        // A Start after ForceStart, or a second ForceStart, does nothing.
        if (started)
            return;
        started = true;
        AbilityStart();
    }

    public virtual void AbilityStart()
    {
        UpdateActive();
    }

    public virtual void Act()
    {
    }

    public virtual void UpdateLevel()
    {
    }

    public T GetAbility<T>() where T : Ability
    {
        // Null until Animal.Awake has set animal.
        return animal.GetAbility<T>();
    }

    public List<T> GetAbilities<T>() where T : Ability
    {
        return animal.GetAbilities<T>();
    }

    public void AddDeactivator(object deactivator)
    {
        if (!deactivators.Contains(deactivator))
            deactivators.Add(deactivator);
        UpdateActive();
    }

    public void RemoveDeactivator(object deactivator)
    {
        deactivators.Remove(deactivator);
        UpdateActive();
    }

    protected virtual bool CanBeActive()
    {
        return deactivators.Count == 0;
    }

    /// <summary>
    /// Calls OnActivate or OnDeactivate only when active turns, and only after the start.
    /// </summary>
    protected void UpdateActive()
    {
        // Before the start this stays false, so a deactivator added early only records itself.
        bool value = started && CanBeActive();
        // No hook runs when the state is unchanged, e.g. when a second deactivator is added.
        if (value == active)
            return;
        active = value;
        if (active)
            OnActivate();
        else
            OnDeactivate();
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }

    public virtual bool CheckItem(GameObject item)
    {
        return false;
    }

    public virtual void UncheckItem(GameObject item)
    {
    }
}
