/*
 * Pool of Enemy instances from one prefab. GetEnemy reuses a random stored enemy or instantiates
 * and initializes a new one, and ReturnEnemy resets an enemy and stores it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterPool : MonoBehaviour
{
    public GameObject PrefabGO;

    private List<Enemy> _enemyQueue = new List<Enemy>();

    private System.Random _rand = new System.Random();

    public Enemy GetEnemy()
    {
        Enemy returnValue = null;

        if (_enemyQueue.Count > 0)
        {
            int index = _rand.Next(_enemyQueue.Count);
            returnValue = _enemyQueue[index];
            _enemyQueue.RemoveAt(index);
        }
        else
        {
            // New instances are created at the origin and bound to this pool by Initialize.
            var go = Instantiate(PrefabGO, Vector3.zero, Quaternion.identity);
            returnValue = go.GetComponent<Enemy>();
            returnValue.Initialize(this);
        }

        return returnValue;
    }

    public void ReturnEnemy(Enemy enemy)
    {
        enemy.Reset();
        _enemyQueue.Add(enemy);
    }
}
