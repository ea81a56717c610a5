/*
 * Turns the button off before raising the event, so repeat taps cannot fire it again. Enabling the
 * object makes the button usable again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ClickOnceButton : MonoBehaviour
{
    public Button Button;
    public UnityEvent OnClickEvent;

    public void OnClick()
    {
        Button.interactable = false;
        OnClickEvent.Invoke();
    }

    private void OnEnable()
    {
        Button.interactable = true;
    }
}
