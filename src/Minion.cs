/*
 * Enemy that dies when tapped unless the game is in FirstDeath.
 */
using UnityEngine;

public class Minion : Enemy
{
    public override void OnTap()
    {
        base.OnTap();
        if (GameManager.Instance.State != GameManager.GameState.FirstDeath)
            Die();
    }
}
