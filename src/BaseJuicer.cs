/*
 * Base for effects driven by a juice amount. The _enabled flag starts false, and subclasses check
 * it before acting on an amount.
 */
using UnityEngine;

public interface IJuiceRecipient
{
    void ApplyAmount(float proportion);
}

public class BaseJuicer : MonoBehaviour, IJuiceRecipient
{
    protected bool _enabled;

    public virtual void ApplyAmount(float proportion) { }
    public virtual void Reset() { }

    public void Disable()
    {
        _enabled = false;
    }

    public void Enable()
    {
        _enabled = true;
    }
}
