/*
 * End-of-game screen. Show fills in the time and kill texts from ScoreManager and GameManager and
 * picks a random flavour string from the kill band the player reached. It mirrors these onto an
 * optional second layout used for sharing, then runs the base show. Parent stays off from Awake
 * until Show and is turned off again after the base hide completes. OnShare swaps which objects
 * are visible while SharingManager takes a screenshot.
 */
using System;
using PrireLio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One kill band: it covers kill counts from LowerKillCountBound up to the next band's bound and
/// holds a pool of strings to pick from.
/// </summary>
[System.Serializable]
public class KillCountBreakpoint
{
    public int LowerKillCountBound;

    public string[] KillStrings;
}

public class GameOverScreen : ShowableScreen
{
    public Text Time;
    public Text KillCount;
    public Text KillFact;
    public KillCountBreakpoint[] KillCountStrings;
    public GameObject[] ThingsToHide;
    public GameObject[] ThingsToShow;
    public ShowableScreen ScreenshotOverlay;
    public GameObject Parent;

    public Text SecondTimeText;
    public Text SecondKillPreface;
    public Text SecondKillCount;
    public GameObject SecondKillScreen;

    System.Random _rand = new System.Random();
    
    public override void Show(bool instant = false)
    {
        Parent.SetActive(true);
        Time.text = ScoreManager.Instance.GetTimeTextString(ScoreManager.Instance.CurrentTime);

        if (SecondTimeText != null)
        {
            SecondTimeText.text = Time.text;
        }

        var kills = GameManager.Instance.TotalKills;

        KillCount.text = kills.ToString();

        if (SecondKillPreface != null)
        {
            SecondKillPreface.text = "You destroyed <b><color=#ff0000ff>" + kills + "</color></b> enemies";
        }

        string factString = string.Empty;
        // Bands need at least two entries in ascending order; otherwise KillFact keeps its
        // previous text and factString stays empty.
        if (KillCountStrings != null && KillCountStrings.Length > 1)
        {
            for (int a = 0; a < KillCountStrings.Length; a++)
            {
                // The first band whose bound exceeds the kills is one past the reached band. With
                // bounds 0, 10 and 50 and 25 kills, a is 2 and band 1 is used; kills below the
                // first bound clamp to band 0.
                if (kills < KillCountStrings[a].LowerKillCountBound)
                {
                    int toUse = a - 1;
                    toUse = Math.Max(0, toUse);

                    factString = GetString(KillCountStrings[toUse]);

                    KillFact.text = "The equivalent of: " + factString;
                    break;
                }
                else if (a == KillCountStrings.Length - 1)
                {
                    // Above the top band the string is shown without the "equivalent" prefix.
                    factString = GetString(KillCountStrings[a]);
                    KillFact.text = factString;
                    break;
                }
            }
        }

        if (SecondKillCount != null)
        {
            SecondKillCount.text = factString;
        }

        base.Show(instant);
    }

    /// <summary>
    /// The parent is deactivated once the base hide completes, then onFinish runs.
    /// </summary>
    public override void Hide(Action onFinish)
    {
        base.Hide(() =>
        {
            Parent.SetActive(false);
            onFinish.Execute();
        });
    }

    string GetString(KillCountBreakpoint band)
    {
        // Picks one of the band's strings at random, each equally likely.
        return band.KillStrings[_rand.Next(band.KillStrings.Length)];
    }

    public void OnPlayAgainClick()
    {
        GameManager.Instance.SetState(GameManager.GameState.InGameOne);
    }

    public void OnCloseClick()
    {
       GameManager.Instance.SetState(GameManager.GameState.TitleScreen);
    }

    public void OnShare()
    {
        foreach (var thingToHide in ThingsToHide)
        {
            thingToHide.SetActive(false);
        }

        foreach (var thingToShow in ThingsToShow)
        {
            thingToShow.SetActive(true);
        }

        SecondKillScreen.SetActive(true);

        // The first callback restores the normal layout after sharing; the second only turns
        // SecondKillScreen off.
        SharingManager.Instance.TakeScreenshot(ScoreManager.Instance.GetTimeTextString(ScoreManager.Instance.CurrentTime), () =>
            {
                Debug.Log("Screenshot shared!");
                
                foreach (var thingToHide in ThingsToHide)
                {
                    thingToHide.SetActive(true);
                }

                foreach (var thingToShow in ThingsToShow)
                {
                    thingToShow.SetActive(false);
                }

                SecondKillScreen.SetActive(false);
            }, 
            () =>
            {
                SecondKillScreen.SetActive(false);
            }, 
            ScreenshotOverlay);
    }

    private void Awake()
    {
        Parent.SetActive(false);
    }
}
