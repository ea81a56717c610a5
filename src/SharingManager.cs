/*
 * Captures part of the screen to a PNG and passes it to a share call with a message built from the
 * given time string. TakeScreenshot starts a coroutine and ignores calls while one is running. The
 * coroutine captures, optionally shows an overlay, writes the file, awaits the share, then hides
 * the overlay and runs the finish callback.
 */
using System.Collections;
using System.Collections.Generic;
using PrireLio;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SharingManager : Singleton<SharingManager>
{
    public NativeShare Share;
    private Camera _cam;

    private bool _processing;

    public void TakeScreenshot(string timeString, Action onFinishShare = null, Action onCaptureHappened = null, ShowableScreen overlay = null)
    {
        if (_processing) { return; }
        StartCoroutine(Screenshot(timeString, onFinishShare, onCaptureHappened, overlay));
    }

    private IEnumerator Screenshot(string timeString, Action onFinishShare, Action onCaptureHappened, ShowableScreen overlay = null)
    {
        Debug.Log("SUBJECT8: Beginning screenshot process");
        _processing = true;
        // Reading pixels after the frame has been rendered captures the finished image.
        yield return new WaitForEndOfFrame();

        // The capture is the middle half of the screen at full height: a 1080-wide screen starts
        // at x 270 and is 540 wide.
        float startX = Screen.width * 0.25f;
        float startY = 0;
        float width = Screen.width * 0.5f;
        int height = Screen.height;
        var texture = new Texture2D((int)width, height, TextureFormat.RGB24, true);
        texture.ReadPixels(new Rect(startX, startY, width, height), 0, 0);
        texture.Apply();
        onCaptureHappened?.Invoke();

        if (overlay != null) { overlay.Show(false);  }
        // Waits out the overlay's ease time so it finishes appearing, or zero seconds when there
        // is no overlay.
        yield return new WaitForSeconds(overlay != null ? overlay.EaseTime : 0f);
        Debug.Log("SUBJECT8: Wrote texture, saving");
        byte[] dataToSave = texture.EncodeToPNG();
        Destroy(texture);
        string name = "Subject8Screenshot.png";
        string destination = Path.Combine(Application.persistentDataPath, name);
        // The file name is fixed, so each capture replaces the previous one.
        if (File.Exists(destination))
        {
            File.Delete(destination);
        }
        File.WriteAllBytes(destination, dataToSave);
        yield return new WaitForSeconds(0.5f);

        // cutURL is false here, so the link text is appended to the message.
        var cutURL = false;

        yield return Share.delayedShare(destination, $"I just survived for {timeString} seconds in Subject 8. Try and beat me!" + (cutURL ? string.Empty : "\n\nhttp://www.highscore-game.example"), "http://www.highscore-game.example", "Subject 8 High Score");
        Debug.Log("SUBJECT8: Resolved share, returning control to program");
        // The guard is lifted only once the share coroutine has finished.
        _processing = false;

        if (overlay != null) { overlay.Hide();  }
        onFinishShare?.Invoke();
    }

    public override void Begin()
    {
    }

    public override void End()
    {
    }

    public override void OnCreate()
    {
        _cam = Camera.main;
    }
}
