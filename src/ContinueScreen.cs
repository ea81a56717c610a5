/*
 * Continue prompt shown after a death. It offers either a free continue or an ad-based one. A
 * PlayerPrefs flag records whether the player has continued before. Each choice calls
 * GameManager's ChooseLife or ChooseDeath, and a successful ad first adds AdManager's LivesToGrant
 * to the stored continues.
 */
using UnityEngine;
using PrireLio;

[RequireComponent(typeof(CanvasFader))]
public class ContinueScreen : PrireLio.Singleton<ContinueScreen>
{
    public GameObject AdWatchContinue;
    public GameObject FreeContinueButton;

    private CanvasFader _fader;
    private const string _continuedBefore = "ContinuedBefore";

    public void Show(bool instant = false)
    {
        gameObject.SetActive(true);
        _fader.FadeIn(instant);

        // GetInt returns 0 when the key is absent, so a first-time player counts as never having
        // continued.
        bool hasContinued = PlayerPrefs.GetInt(_continuedBefore) == 1;
        // The first continue always shows the free button. After that, the ad button appears only
        // when no continues remain. For example, a returning player with 0 continues sees the ad
        // option.
        bool shouldBeVideoButton = hasContinued && GameManager.Instance.Continues <= 0;
        Debug.Log("continued before: " + hasContinued + " and lives: " + GameManager.Instance.Continues);

        AdWatchContinue.SetActive(shouldBeVideoButton);
        FreeContinueButton.SetActive(!shouldBeVideoButton);
    }

    public void Hide(bool instant = false)
    {
        _fader.FadeOut(instant, () =>
        {
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Spends an existing continue when one is available. Otherwise it shows an ad: the reward adds
    /// LivesToGrant before ChooseLife, and failure calls ChooseDeath.
    /// </summary>
    public void OnClickContinue()
    {
        if(GameManager.Instance.Continues > 0)
        {
            GameManager.Instance.ChooseLife();
        }
        else
        {
            AdManager.Instance.ShowAd(() =>
            {
                GameManager.Instance.Continues += AdManager.Instance.LivesToGrant;
                GameManager.Instance.ChooseLife();
            },
            () =>
            {
                GameManager.Instance.ChooseDeath();
            });
        }
    }

    /// <summary>
    /// Tops up continues when none are left, so ChooseLife has one to use, then records the free
    /// continue as used.
    /// </summary>
    public void OnFreeContinueClicked()
    {
        if (GameManager.Instance.Continues <= 0)
        {
            GameManager.Instance.Continues += AdManager.Instance.LivesToGrant;
        }
        GameManager.Instance.ChooseLife();
        PlayerPrefs.SetInt(_continuedBefore, 1);
        PlayerPrefs.Save();
    }

    public void OnClickEnd()
    {
        GameManager.Instance.ChooseDeath();
    }

    public override void Begin() { }
    public override void End() { }

    /// <summary>
    /// Starts hidden, because an instant fade-out deactivates the object as soon as it is created.
    /// </summary>
    public override void OnCreate()
    {
        _fader = GetComponent<CanvasFader>();
        _fader.FadeOut(true, () =>
        {
            gameObject.SetActive(false);
        });
    }
}
