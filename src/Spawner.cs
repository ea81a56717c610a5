using UnityEngine;

public class Spawner : MonoBehaviour
{
    public MonsterPool AssignedPool;
    public GameObject prefabToSpawn;

    public void Spawn(float speed)
    {
        var minion = AssignedPool.GetEnemy();
           
        minion.transform.position = transform.position;
        minion.Speed = speed;
        // OnSpawned is called last so it sees the final position and speed.
        minion.OnSpawned();
    }
}
