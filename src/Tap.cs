/*
 * Hands this tap's GameObject back to TapPool, which deactivates it for reuse.
 */
using UnityEngine;

public class Tap : MonoBehaviour
{
    public void ReturnToPool()
    {
        TapPool.Instance.ReturnTap(gameObject);
    }
}
