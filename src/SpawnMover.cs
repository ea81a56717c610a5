/*
 * Bobs the object along y and z together on a sine wave around its starting local position, and
 * restores that position when disabled.
 */
using UnityEngine;

public class SpawnMover : MonoBehaviour
{
    public float Velocity = 1.0f;
    public float Range;
    public float Offset;
    private Vector3 _startPosition;

    private void Awake()
    {
        _startPosition = transform.localPosition;
    }

    private void OnDisable()
    {
        transform.localPosition = _startPosition;
    }

    private void Update()
    {
        // mag ranges over Offset plus or minus Range: Range 2 and Offset 1 give -1 to 3.
        var mag =  Mathf.Sin(Time.time * Velocity) * Range + Offset;
        var newPosition = new Vector3(_startPosition.x, _startPosition.y + mag, _startPosition.z + mag);
        transform.localPosition = newPosition;
    }
}
