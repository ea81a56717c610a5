/*
 * Serializable spawn schedule read by WaveDataProcessor. It holds blocks of waves, and each wave
 * sets its duration plus a spawn rate per second and speed range for three enemy types.
 */
using System;
using UnityEngine;

[Serializable]
public class WaveList
{
    public WaveBlock[] WaveBlocks;
}

[Serializable]
public class WaveBlock
{
    public Wave[] Waves;

    public float Repetitions;

    public bool LoopForever;
}

[Serializable]
public class Wave
{
    public float Duration;

    [Header("Minion")]
    public float MinionsPerSecond;
    public float MinionMinSpeed;
    public float MinionMaxSpeed;

    [Header("Bosozoku")]
    public float BosozokuPerSecond;
    public float BosozokuMinSpeed;
    public float BosozokuMaxSpeed;

    [Header("Specter")]
    public float SpecterPerSecond;
    public float SpecterMinSpeed;
    public float SpecterMaxSpeed;
}
