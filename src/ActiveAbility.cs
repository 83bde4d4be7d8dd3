using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Active while it holds at least one activator and no deactivator. Its button shows when it turns
/// active and hides when it turns inactive; the scene wires the button's click to Act.
/// </summary>
public class ActiveAbility : Ability
{
    public List<object> activators = new List<object>();
    public Button button;
    public ButtonCoolDown buttonCoolDown;
    public AudioClip actionSound;

    public void AddActivator(object activator)
    {
        if (!activators.Contains(activator))
            activators.Add(activator);
        UpdateActive();
    }

    public bool RemoveActivator(object activator)
    {
        bool removed = activators.Remove(activator);
        UpdateActive();
        return removed;
    }

    public void ClearActivators()
    {
        activators.Clear();
        UpdateActive();
    }

    protected override bool CanBeActive()
    {
        return base.CanBeActive() && activators.Count > 0;
    }

    protected virtual void Update()
    {
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        if (button != null)
            button.gameObject.SetActive(true);
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (button != null)
            button.gameObject.SetActive(false);
    }
}
