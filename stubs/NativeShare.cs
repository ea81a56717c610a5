// Stand-in for the native share plug-in: no share sheet opens; the share prints one line.
using System.Collections;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public IEnumerator delayedShare(string path, string text, string url, string subject)
    {
        System.Console.WriteLine("share: " + subject + " | " + text.Replace("\n", " ") + " | " + url + " | " + path);
        yield break;
    }
}
