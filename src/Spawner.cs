/*
 * Takes an enemy from its assigned pool, places it at the spawner's position, sets its speed and
 * then tells it it has spawned.
 */
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public MonsterPool AssignedPool;
    public GameObject prefabToSpawn;

    public void Spawn(float speed)
    {
        var enemy = AssignedPool.GetEnemy();
           
        enemy.transform.position = transform.position;
        enemy.Speed = speed;
        enemy.OnSpawned();
    }
}
