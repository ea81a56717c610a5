/*
 * Any 2D trigger entering the player asks GameManager to end the game.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public GameManager GameManager;

    void OnTriggerEnter2D(Collider2D other)
    {
        GameManager.EndGame();
    }
}
