/*
 * Checks single rules of the game's classes inside a Scene: time formatting and best-time commits,
 * kill bands, wave scheduling, tap and swipe thresholds, specter segment hits, juice thresholds,
 * the free-continue rule, trail sampling and fade, and two movement scripts. Tests mostly set
 * fields and call methods directly, and use Run to let time pass or to feed input.
 */
using System;
using System.Linq;
using PrireLio;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules play rests on, through the game's own classes in the host's scene.
/// </summary>
public class RulesTests : Harness
{
    [Fact]
    public void ScoreManager_TimeText_CommitKeepsTheBetterTime_LabelPerMode()
    {
        var score = Scene.ScoreManager;
        // Trailing zeros are dropped. 5.2 keeps one decimal, 75.456 rounds to two, and 615.5
        // seconds is ten minutes 15.5.
        Assert.Equal("00:05.2", score.GetTimeTextString(5.2f));
        Assert.Equal("01:15.46", score.GetTimeTextString(75.456f));
        Assert.Equal("10:15.5", score.GetTimeTextString(615.5f));

        // CommitTime replaces a stored 1 with the two-second run time but leaves a stored 1000
        // alone, so the larger time wins.
        PlayerPrefs.SetFloat("HighScore", 1);
        score.CurrentMode = ScoreManager.Mode.CurrentScore;
        score.StartTimer();
        Assert.Equal("Score: 00:00", score.text.text);
        Run("wait 2");
        score.EndTimer();
        score.CommitTime();
        Assert.Equal(score.CurrentTime, PlayerPrefs.GetFloat("HighScore"));
        PlayerPrefs.SetFloat("HighScore", 1000);
        score.CommitTime();
        Assert.Equal(1000, PlayerPrefs.GetFloat("HighScore"));

        // In GameOver mode the stored 1000 seconds reads as 16:40, since 16 * 60 + 40 = 1000, with
        // no fraction. textGo stays inactive.
        score.CurrentMode = ScoreManager.Mode.GameOver;
        score.ShowBestTime();
        Assert.Equal("High Score: 16:40", score.text.text);
        Assert.False(score.textGo.activeSelf);
    }

    [Fact]
    public void GameOverScreen_KillBands()
    {
        var screen = Scene.GameOverScreen;
        screen.KillCountStrings = new[]
        {
            new KillCountBreakpoint { LowerKillCountBound = 5, KillStrings = new[] { "low" } },
            new KillCountBreakpoint { LowerKillCountBound = 10, KillStrings = new[] { "mid" } },
            new KillCountBreakpoint { LowerKillCountBound = 50, KillStrings = new[] { "high" } },
        };
        // Kills only rise, so each pass increments up to its target. 2 is below the first bound of
        // 5 yet takes the low band, 23 takes the 10 band and 70 takes the 50 band, whose fact has
        // no prefix.
        var kills = new[] { 2, 23, 70 };
        var facts = new[] { "The equivalent of: low", "The equivalent of: mid", "high" };
        var second = new[] { "low", "mid", "high" };

        for (int i = 0; i < kills.Length; i++)
        {
            while (Kills < kills[i])
            {
                Scene.GameManager.IncrementKills();
            }
            screen.Show(true);
            Assert.Equal(facts[i], screen.KillFact.text);
            Assert.Equal(second[i], screen.SecondKillCount.text);
        }

        screen.KillCountStrings = screen.KillCountStrings.Take(1).ToArray();
        screen.Show(true);
        Assert.Equal("high", screen.KillFact.text);
    }

    [Fact]
    public void WaveDataProcessor_WavesRepeatThenLoopForever_ZeroRateNeverSpawns_SpeedsInRange()
    {
        PlayTutorial();
        var waves = Scene.WaveDataProcessor;
        // Block one runs a one-second wave twice at 4 minions per second. The looping block then
        // spawns only specters at 4 per second.
        waves.WaveList = new WaveList
        {
            WaveBlocks = new[]
            {
                new WaveBlock { Repetitions = 2, Waves = new[] { new Wave { Duration = 1, MinionsPerSecond = 4, MinionMinSpeed = 1, MinionMaxSpeed = 2 } } },
                new WaveBlock { LoopForever = true, Waves = new[] { new Wave { Duration = 1, SpecterPerSecond = 4, SpecterMinSpeed = 3, SpecterMaxSpeed = 3 } } },
            },
        };
        waves.Activate();

        // After 2.1 seconds there are 5 to 8 minions and no specters; the range allows for spawn
        // timing.
        Run("wait 2.1");
        var minions = UnityEngine.Object.FindObjectsOfType<Minion>();
        Assert.InRange(minions.Length, 5, 8);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<SpecterScript>());

        // Three more seconds add no minions but at least 6 specters and no Bosozoku, whose rate is
        // 0. Every speed stays inside its wave's range.
        Run("wait 3");
        Assert.Equal(minions.Length, UnityEngine.Object.FindObjectsOfType<Minion>().Length);
        var specters = UnityEngine.Object.FindObjectsOfType<SpecterScript>();
        Assert.True(specters.Length >= 6);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Bosozoku>());
        Assert.All(minions, m => Assert.InRange(m.Speed, 1, 2));
        Assert.All(specters, s => Assert.Equal(3, s.Speed));
    }

    [Fact]
    public void InputSystem_TapWithinThreshold_EffectOnlyInPlay_SwipeDirectionPastThreshold()
    {
        // A tap before play places no Tap. In play, a 50-pixel stroke places none, while a
        // 10-pixel stroke counts as a tap and places one.
        Run("tap 500 500");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Tap>());
        PlayTutorial();
        Run("swipe 500 500 550 500");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Tap>());
        Run("swipe 500 500 510 500");
        Assert.Single(UnityEngine.Object.FindObjectsOfType<Tap>());

        Scene.WaveDataProcessor.BosozokuSpawner.Spawn(0);
        var bosozoku = UnityEngine.Object.FindObjectsOfType<Bosozoku>().Single();
        bosozoku.transform.position = new Vector3(0, 0, 0);
        // Of these four strokes only the last, 160 pixels straight down to 960 540, kills the
        // bosozoku placed at the origin. The others are a stroke ending at 800, a 60-pixel stroke
        // and a mostly sideways one.
        Run("swipe 960 1000 960 800");
        Run("swipe 960 600 960 540");
        Run("swipe 800 620 1100 540");
        Assert.True(bosozoku.gameObject.activeSelf);
        Run("swipe 960 700 960 540");
        Assert.False(bosozoku.gameObject.activeSelf);
    }

    [Fact]
    public void SpecterTracker_SegmentThroughKills_OneSideSpares_RemovedNotKilledTwice()
    {
        PlayTutorial();
        Scene.WaveDataProcessor.SpecterSpawner.Spawn(0);
        var specter = UnityEngine.Object.FindObjectsOfType<SpecterScript>().Single();
        specter.transform.position = new Vector3(0, 0, 0);
        var tracker = SpecterTracker.Instance;

        // A segment at y = 3 and one stopping at x = -2 both miss the specter at the origin.
        tracker.CheckCollision(new Vector3(-5, 3, 0), new Vector3(5, 3, 0));
        tracker.CheckCollision(new Vector3(-5, 0, 0), new Vector3(-2, 0, 0));
        Assert.True(specter.gameObject.activeSelf);

        // A full crossing kills it, and repeating the crossing adds no second kill, so Kills stays
        // 1.
        tracker.CheckCollision(new Vector3(-5, 0, 0), new Vector3(5, 0, 0));
        tracker.CheckCollision(new Vector3(-5, 0, 0), new Vector3(5, 0, 0));

        Assert.False(specter.gameObject.activeSelf);
        Assert.Equal(1, Kills);
    }

    [Fact]
    public void CameraJuicer_Threshold_ForcedFraction_JuiceEndedOnce()
    {
        var juicer = CameraJuicer.Instance;
        int ended = 0;
        juicer.OnJuiceEnded += () => ended++;

        // Juice of 3 alone leaves aberration at 0, yet OnJuiceEnded still fires once.
        juicer.AddJuice(3);
        Run("wait 0.05");
        Assert.Equal(0, Scene.Chroma.GetFloat("_AberrationScaleMultiplier"));
        Run("wait 1");
        Assert.Equal(1, ended);

        // Forced, the same 3 shows up to 3/60. The lower bound of 2.4/60 leaves room for change
        // during the 0.05-second wait, and the end fires once more.
        juicer.AddJuice(3, true);
        Run("wait 0.05");
        Assert.InRange(Scene.Chroma.GetFloat("_AberrationScaleMultiplier"), 2.4f / 60, 3f / 60);
        Run("wait 2");
        Assert.Equal(2, ended);
    }

    [Fact]
    public void ContinueScreen_FreeUntilAContinueWasUsedAndNoneRemain()
    {
        var screen = ContinueScreen.Instance;
        // The free continue stays while ContinuedBefore is unset, and also with it set while
        // Continues is 1. Only ContinuedBefore set with Continues 0 replaces it with the ad
        // button.
        screen.Show(true);
        Assert.True(screen.FreeContinueButton.activeSelf);
        PlayerPrefs.SetInt("ContinuedBefore", 1);
        Scene.GameManager.Continues = 1;
        screen.Show(true);
        Assert.True(screen.FreeContinueButton.activeSelf);

        Scene.GameManager.Continues = 0;
        screen.Show(true);

        Assert.False(screen.FreeContinueButton.activeSelf);
        Assert.True(screen.AdWatchContinue.activeSelf);
    }

    [Fact]
    public void TrailManager_SkipsClosePoints_FadingToHiddenClearsTheLine()
    {
        PlayTutorial();
        var trail = TrailManager.Instance;
        // The point at 0.2 lies too close to the start and is skipped, so three touches leave two
        // positions.
        trail.TouchStart(new Vector2(0, 0));
        trail.TouchContinue(new Vector2(0.2f, 0));
        trail.TouchContinue(new Vector2(1, 0));
        Assert.Equal(2, Scene.Trail.positionCount);

        // At 0.1 seconds after release, alpha is partway through the fade. By 0.4 seconds it is 0
        // and the line has no positions.
        trail.TouchEnd();
        Run("wait 0.1");
        Assert.InRange(Scene.Trail.sharedMaterial.GetFloat("_Alpha"), 0.1f, 0.9f);
        Run("wait 0.3");

        Assert.Equal(0, Scene.Trail.positionCount);
        Assert.Equal(0, Scene.Trail.sharedMaterial.GetFloat("_Alpha"));
    }

    [Fact]
    public void OlderScripts_SpawnMoveBobsAndRestartsItsPhase_SpecterMoveWalksAtSpeed()
    {
        var bob = new GameObject("bob");
        bob.transform.position = new Vector3(0, 2, 0);
        var mover = bob.AddComponent<spawnmoveScript>();
        var walk = new GameObject("walk").AddComponent<specter_moveScript>();
        walk.speed = 3;

        // After one second, Offset is 3 and y follows sin(Step) + 3, with z copied from y.
        // specter_moveScript at speed 3 reaches about x = -3.
        Run("wait 1");
        Assert.Equal(3, mover.Offset);
        Assert.Equal(Mathf.Sin(mover.Step) + 3, bob.transform.position.y);
        Assert.Equal(bob.transform.position.y, bob.transform.position.z);
        Assert.Equal(-3, walk.transform.position.x, 2);

        // A huge Step falls back to between 2 and 2.2 within 0.05 seconds, so the phase restarts
        // instead of growing.
        mover.Step = 99999;
        Run("wait 0.05");
        Assert.InRange(mover.Step, 2, 2.2f);
    }
}
