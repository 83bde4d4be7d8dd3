using UnityEngine;

/// <summary>
/// Start runs Initialize then OnOpen; each later OnEnable opens the panel again.
/// </summary>
public class ShopPanel : MonoBehaviour
{
    protected bool initialized;

    private bool started;

    void Start()
    {
        Initialize();
        OnOpen();
        started = true;
    }

    void OnEnable()
    {
        if (started)
            OnOpen();
    }

    public virtual void Initialize()
    {
        initialized = true;
    }

    public virtual void OnOpen()
    {
    }
}
