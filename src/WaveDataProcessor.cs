/*
 * Drives enemy spawning from WaveList data while activated. Update walks blocks of timed waves and
 * repeats each block Repetitions times unless it loops forever. Within the current wave it runs
 * one timer per enemy type, spawning at the wave's rate with a random speed. Activate resets all
 * progress and enables the three spawners; Deactivate disables them and stops Update.
 */
using System;
using UnityEngine;

public class WaveDataProcessor : MonoBehaviour
{
    public Spawner MinionSpawner;
    public Spawner BosozokuSpawner;
    public Spawner SpecterSpawner;

    [Header("Wave Data")]
    public WaveList WaveList;

    bool _activated = false;

    int _currentBlockIndex = 0;
    int _currentWaveIndex = 0;
    int _currentBlockRepetition = 0;

    float _currentWaveTime = 0;

    float _minionTime = 0;
    float _bosoTime = 0;
    float _specterTime = 0;

    System.Random _rand = new System.Random();

    public void Activate()
    {
        MinionSpawner.gameObject.SetActive(true);
        BosozokuSpawner.gameObject.SetActive(true);
        SpecterSpawner.gameObject.SetActive(true);

        _activated = true;

        _currentBlockIndex = 0;
        _currentWaveIndex = 0;
        _currentBlockRepetition = 0;
        _currentWaveTime = 0;
        _minionTime = 0;
        _bosoTime = 0;
        _specterTime = 0;
    }

    public void ActivateWithSkip(int blockToSkipTo, int waveToSkipTo)
    {
        Activate();
        _currentBlockIndex = blockToSkipTo;
        // Activate runs first so all timers reset; only the indices are overridden.
        _currentWaveIndex = waveToSkipTo;
    }

    public void Deactivate()
    {
        MinionSpawner.gameObject.SetActive(false);
        BosozokuSpawner.gameObject.SetActive(false);
        SpecterSpawner.gameObject.SetActive(false);

        _activated = false;
    }

    private void Update()
    {
        if(!_activated)
            return;

        var currentBlock = WaveList.WaveBlocks[_currentBlockIndex];
        var currentWave = currentBlock.Waves[_currentWaveIndex];

        var dt = Time.deltaTime;
        _currentWaveTime += dt;

        if(_currentWaveTime >= currentWave.Duration)
        {
            _currentWaveIndex++;

            if(_currentWaveIndex >= currentBlock.Waves.Length)
            {
                _currentBlockRepetition++;

                // With Repetitions 2 and three waves the order is 0, 1, 2, 0, 1, 2, then the next
                // block; a LoopForever block never advances.
                if(_currentBlockRepetition >= currentBlock.Repetitions && !currentBlock.LoopForever)
                {
                    _currentBlockIndex++;
                    _currentBlockRepetition = 0;
                }

                _currentWaveIndex = 0;
            }

            _currentWaveTime = 0;
            _minionTime = 0;
            _bosoTime = 0;
            _specterTime = 0;

            // The frame that switches waves spawns nothing, and all spawn timers restart from
            // zero.
            return;
        }

        _minionTime += dt;
        _bosoTime += dt;
        _specterTime += dt;

        _minionTime = SpawnTest(_minionTime, currentWave.MinionMinSpeed, currentWave.MinionMaxSpeed, currentWave.MinionsPerSecond, MinionSpawner);
        _bosoTime = SpawnTest(_bosoTime, currentWave.BosozokuMinSpeed, currentWave.BosozokuMaxSpeed, currentWave.BosozokuPerSecond, BosozokuSpawner);
        _specterTime = SpawnTest(_specterTime, currentWave.SpecterMinSpeed, currentWave.SpecterMaxSpeed, currentWave.SpecterPerSecond, SpecterSpawner);
    }

    private float SpawnTest(float currentTime, float minSpeed, float maxSpeed, float countPerSecond, Spawner spawner)
    {
        // A rate of 0 gives an infinite interval, so that type never spawns. At most one spawn
        // happens per frame, and leftover time is dropped.
        var secondsPerSpawn = 1 / countPerSecond;
        if (currentTime >= secondsPerSpawn)
        {
            var randRange = maxSpeed - minSpeed;
            randRange *= 1000;
            // Speeds come in 0.001 steps within [min, max); min 2 and max 3.5 give Next(1500), so
            // speeds from 2.000 to 3.499.
            var speed = (_rand.Next((int)randRange) / 1000.0f) + minSpeed;
            spawner.Spawn(speed);
            currentTime = 0;
        }

        return currentTime;
    }
}
