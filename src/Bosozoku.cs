/*
 * Enemy that dies on a vertical swipe after the base swipe handling runs, except while the game is
 * in the FirstDeath state.
 */
using UnityEngine;
using UnityEngine.Events;

public class Bosozoku : Enemy
{
    public override void OnSwipeVertical()
    {
        base.OnSwipeVertical();
        if (GameManager.Instance.State != GameManager.GameState.FirstDeath)
        {
            Die(true);
        }
    }
}
