/*
 * Shakes the camera by placing it at a random offset from its resting position and rotation. The
 * size of the offset scales with the juice amount.
 */
using UnityEngine;
using System;

public class CamShakeJuicer : BaseJuicer
{
    [Header("Cam Shake Settings")]
    public Transform CamTransform;
    public float XJitter;
    public float YJitter;
    public float RotationJitter;
    public float TimeScale;

    /// <summary>
    /// Resting pose captured in Awake. Every shake is measured from this pose, so offsets never
    /// accumulate.
    /// </summary>
    private float _startX;
    private float _startY;
    private float _startRot;

    private System.Random _rand = new System.Random();

    public override void ApplyAmount(float amount)
    {
        base.ApplyAmount(amount);

        if (!_enabled)
        {
            return;
        }

        // Each axis independently gets a random sign of +1 or -1.
        float xDir = _rand.Next(2) == 1 ? 1 : -1;
        float yDir = _rand.Next(2) == 1 ? 1 : -1;
        float rotDir = _rand.Next(2) == 1 ? 1 : -1;

        Vector3 pos = CamTransform.position;
        // With XJitter 2 and amount 0.5, x lands at start ±1. An amount of 0 puts the camera back
        // at rest.
        pos.x = (amount * XJitter * xDir) + _startX;
        pos.y = (amount * YJitter * yDir) + _startY;
        CamTransform.position = pos;

        Vector3 rot = CamTransform.rotation.eulerAngles;
        rot.z = (amount * RotationJitter * rotDir) + _startRot;
        CamTransform.rotation = Quaternion.Euler(rot);
    }

    void Awake()
    {
        Vector3 pos = CamTransform.position;
        _startX = pos.x;
        _startY = pos.y;
        _startRot = CamTransform.rotation.eulerAngles.z;
    }
}
