/*
 * Modal error popup singleton that hides itself on creation. Show sets the message and callback
 * and makes it fully visible, and Hide runs that callback before deactivating.
 */
using PrireLio;
using UnityEngine;
using UnityEngine.UI;


public class ErrorScreen : Singleton<ErrorScreen>
{
    public Text ErrorText;
    public CanvasGroup Fader;

    private System.Action _onClosed;

    public void Show(bool instant, string errorText, System.Action onClosed)
    {
        _onClosed = onClosed;
        ErrorText.text = errorText;
        gameObject.SetActive(true);
        Fader.alpha = 1f;
    }

    public void Hide(bool instant = false)
    {
        _onClosed.Execute();
        // Cleared so a later Hide cannot run the same callback again.
        _onClosed = null;
        gameObject.SetActive(false);
    }

    public void OnClickClose()
    {
        Hide();
    }

	public override void Begin()
	{
	}

	public override void End()
	{
	}

	public override void OnCreate()
    {
        this.gameObject.SetActive(false);
    }
}
