/*
 * An enemy that registers its box collider with SpecterTracker when enabled and unregisters before
 * dying.
 */
using PrireLio;
using UnityEngine;

public class SpecterScript : Enemy
{
    public BoxCollider2D Collider { get; private set; }

    public override void OnSwipeHorizontal()
    {
        base.OnSwipeHorizontal();
        // A horizontal swipe kills it except in the FirstDeath game state.
        if (GameManager.Instance.State != GameManager.GameState.FirstDeath)
        {
            Die(true);
        }
    }

    public override void Die(bool triggerFlare = true)
    {
        if (SpecterTracker.Instance != null) { SpecterTracker.Instance.RemoveSpecter(this); }
        base.Die(triggerFlare);
    }

    private void OnEnable()
    {
        // The collider is fetched before registering because AddSpecter reads its offset and size.
        Collider = GetComponent<BoxCollider2D>();
        SpecterTracker.Instance.AddSpecter(this);
    }
}
