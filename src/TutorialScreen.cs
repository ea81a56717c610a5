/*
 * Runs a three-step tutorial in which each icon waits for its own gesture, and TutorialScreen
 * shows the icons one after another, starting the game after the last. A matching gesture only
 * sets a flag; Update counts frames and then raises OnKill, which the screen uses to swap the next
 * icon in. Show subscribes the screen's handlers and Hide removes them, so the calls must come in
 * pairs or handlers would stack.
 */
using UnityEngine;

public class TutorialIcon : BaseInteractable
{
    public enum KillDirection
    {
        Tap = 0,
        Horizontal,
        Vertical
    }

    public KillDirection KillDir;

    public System.Action OnKill;

    public int FramesToWaitBeforeAdvance;

    bool _waitingToKill;

    int _framesElapsed;

    public override void OnSwipeHorizontal()
    {
        base.OnSwipeHorizontal();
        if (KillDir == KillDirection.Horizontal) { _waitingToKill = true; }
    }
    public override void OnSwipeVertical()
    {
        base.OnSwipeVertical();
        if (KillDir == KillDirection.Vertical) { _waitingToKill = true; }
    }
    public override void OnTap()
    {
        base.OnTap();
        if (KillDir == KillDirection.Tap) { _waitingToKill = true; }
    }


    /// <summary>
    /// With FramesToWaitBeforeAdvance 3, OnKill fires on the fourth Update after the gesture.
    /// </summary>
    void Update()
    {
        if(_waitingToKill == false) { return; }
        _framesElapsed++;

        // OnKill fires once after the wait; the icon is then ready for the next showing.
        if(_framesElapsed > FramesToWaitBeforeAdvance)
        {
            _waitingToKill = false;
            _framesElapsed = 0;
            OnKill?.Invoke();
        }
    }
}

public class TutorialScreen : ShowableScreen
{
    public TutorialIcon Minion;
    public TutorialIcon Bosozoku;
    public TutorialIcon Specter;


    public override void Show(bool instant = false)
    {
        base.Show(instant);

        // Only the first icon starts active; each kill handler hides its icon and activates the
        // next.
        Minion.gameObject.SetActive(true);
        Bosozoku.gameObject.SetActive(false);
        Specter.gameObject.SetActive(false);

        Minion.OnKill += OnMinionKill;
        Bosozoku.OnKill += OnBosoKill;
        Specter.OnKill += OnSpecterKill;
    }

    private void OnMinionKill()
    {
        Minion.gameObject.SetActive(false);
        Bosozoku.gameObject.SetActive(true);
    }

    private void OnBosoKill()
    {
        Bosozoku.gameObject.SetActive(false);
        Specter.gameObject.SetActive(true);
    }

    private void OnSpecterKill()
    {
        Specter.gameObject.SetActive(false);
        // The last kill changes the game state rather than showing another icon.
        GameManager.Instance.SetState(GameManager.GameState.InGameOne);
    }

    public override void Hide(System.Action onFinish = null)
    {
        base.Hide(onFinish);
        Minion.OnKill -= OnMinionKill;
        Bosozoku.OnKill -= OnBosoKill;
        Specter.OnKill -= OnSpecterKill;
    }
}
