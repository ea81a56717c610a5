/*
 * Starts the game after a camera effect finishes, going to the tutorial unless it was already
 * shown.
 */
using UnityEngine;

public class StartButton : MonoBehaviour
{
    public GameManager GameManager;
    private bool _clicked;
    public void OnStartClick()
    {
        if(_clicked) { return; }    // don't let people spam start
        _clicked = true;

        // The handler is subscribed before AddJuice and removes itself when called, so each click
        // gets one callback.
        CameraJuicer.Instance.OnJuiceEnded += OnJuiceResolved;
        CameraJuicer.Instance.AddJuice(10.0f, true);        
    }

    private void OnJuiceResolved()
    {
        CameraJuicer.Instance.OnJuiceEnded -= OnJuiceResolved;
        // Reset here so the button works again after the effect ends.
        _clicked = false;
        if (GameManager.Instance.ShowedTutorial)
        {
            GameManager.SetState(GameManager.GameState.InGameOne);
        }
        else
        {
            GameManager.SetState(GameManager.GameState.TutorialScreen);
        }
    }
}
