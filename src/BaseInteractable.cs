/*
 * Touch-gesture hooks with empty defaults, so subclasses override only the gestures they handle.
 */
using UnityEngine;

public interface IInteractable
{
    void OnTap();
    void OnSwipeVertical();
    void OnSwipeHorizontal();
}

public class BaseInteractable : MonoBehaviour, IInteractable
{
    public virtual void OnTap() { }
    public virtual void OnSwipeVertical() { }
    public virtual void OnSwipeHorizontal() { }
}
