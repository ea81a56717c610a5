/*
 * Scrolls the object left at Rate units per second of scaled time and wraps it back once it passes
 * -EndX.
 */
using UnityEngine;

public class ScrollingBackground : MonoBehaviour
{
    public float Rate;
    public float EndX;
    private void Update()
    {
        var currentPosition = transform.localPosition;
        var newPosition = new Vector3(currentPosition.x - Rate * Time.deltaTime, currentPosition.y, currentPosition.z);
        transform.localPosition = newPosition;
        // The new x is minus the overshoot: EndX 20 and x -21 give x -1.
        if (newPosition.x < -EndX)
        {
            float x = Mathf.Abs(newPosition.x) - EndX;
            newPosition = new Vector3(-x, newPosition.y, newPosition.z);
            transform.localPosition = newPosition;
        }
    }
}
