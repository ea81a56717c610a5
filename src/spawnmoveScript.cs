/*
 * Each physics tick advances a phase and moves the object along a sine wave of amplitude one in
 * both y and z.
 */
using System;
using UnityEngine;

[System.Serializable]
public partial class spawnmoveScript : MonoBehaviour
{
    public float Step;
    public float Offset;
    public void Start()
    {
        // Centre of the wave, which is the starting height plus the y scale.
        Offset = transform.position.y + transform.localScale.y;
    }
    public void FixedUpdate()
    {
        Step += 0.05f;
        // Resets the phase before it grows without limit.
        if (Step > 99999)
            Step = 2;

        Vector3 pos = transform.position;
        pos.y = Mathf.Sin(Step) + Offset;
        transform.position = pos;
        pos = transform.position;
        pos.z = Mathf.Sin(Step) + Offset;
        transform.position = pos;
    }
}
