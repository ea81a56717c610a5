/*
 * Activates its GameObject and deactivates it again after FrameCount frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LazyDisabler : MonoBehaviour
{
    public int FrameCount;

    public void Activate()
    {
        // Restarting cancels any earlier countdown; with FrameCount 0 the object turns off before
        // Activate returns.
        StopAllCoroutines();
        gameObject.SetActive(true);
        StartCoroutine(DisableAfterFrames());
    }

    IEnumerator DisableAfterFrames()
    {
        for(int a = 0; a < FrameCount; a++)
        {
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
