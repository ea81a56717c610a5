/*
 * Plays the game through a Scene by feeding the host's text commands (clicks, waits, taps, swipes,
 * keys and ad answers) and then checks the screen text, the game state, live scene objects and the
 * stored PlayerPrefs. The helpers PlayTutorial, DieOnce and PlayUntilOut bring each test to a
 * point in the flow: play has begun after PlayTutorial, and the continue or game-over buttons
 * follow DieOnce. Some tests build a new Scene partway through to show that the best time, the
 * continue flag and the mutes carry over through PlayerPrefs.
 */
using System;
using System.IO;
using System.Linq;
using PrireLio;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// What a player does, through the scene and the host's commands.
/// </summary>
public class PlayTests : Harness
{
    [Fact]
    public void Start_ShowsTheTitleWithTheBestTime()
    {
        // The best time is saved before the Scene is built so the title reads it at start. 75.456
        // seconds is one minute 15.456 seconds, shown rounded to two decimals as 01:15.46.
        PlayerPrefs.SetFloat("HighScore", 75.456f);
        PlayerPrefs.Save();
        Scene = new Scene();

        var screen = Program.Screen(Scene);

        Assert.Contains("state: TitleScreen", screen);
        Assert.Contains("ScoreText: High Score: 01:15.46", screen);
        // The trailing newline makes the check fail if any other button follows help.
        Assert.Contains("buttons: start help\n", screen);
    }

    [Fact]
    public void StartButton_BurstsJuiceThenShowsTheTutorialOnce()
    {
        Click("start");
        Assert.True(Scene.Chroma.GetFloat("_AberrationScaleMultiplier") > 0);
        // The second click comes while the first burst still runs. Half a second later the state
        // is still TitleScreen, and it becomes TutorialScreen only after a further second.
        Click("start");
        Run("wait 0.5");
        Assert.Equal(GameManager.GameState.TitleScreen, State);

        Run("wait 1");

        Assert.Equal(GameManager.GameState.TutorialScreen, State);
        Assert.Contains("tutorial Tap at 1223 672", Program.Screen(Scene));
    }

    [Fact]
    public void Tutorial_TapSwipeVerticalSwipeHorizontal_StartsPlay()
    {
        PlayTutorial();

        Assert.Equal(GameManager.GameState.InGameOne, State);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<TutorialIcon>());
        Assert.Contains("ScoreText: Score: 00:00", Program.Screen(Scene));

        // Ending one run and closing game over returns to the title. Clearing ShowedTutorial then
        // makes the next start show the tutorial again.
        PlayUntilOut(GameManager.GameState.InGameOne);
        Click("end");
        Click("close");
        Scene.GameManager.ShowedTutorial = false;
        Click("start");
        Run("wait 3");
        Assert.Equal(GameManager.GameState.TutorialScreen, State);
        Assert.Contains("tutorial Tap at 1223 672", Program.Screen(Scene));
    }

    [Fact]
    public void Waves_SpawnEnemiesThatWalkLeft()
    {
        PlayTutorial();
        // Three seconds in there is exactly one Minion. Over one more second its x drops by 4 to
        // 6, so it walks left.
        Run("wait 3");
        var minion = UnityEngine.Object.FindObjectsOfType<Minion>().Single();
        float x = minion.transform.position.x;

        Assert.Contains("enemy Minion at", Run("wait 1"));

        Assert.InRange(x - minion.transform.position.x, 4, 6);
    }

    [Fact]
    public void Kills_TapMinion_SwipeBosozokuVertically_SwipeSpecterSideways()
    {
        PlayTutorial();
        var minion = Await<Minion>();
        // A tap kills a minion in four ways: it is deactivated, Kills becomes 1, the flare is
        // shown and a Tap effect is placed at z = -3.
        Run("tap " + At(minion));
        Assert.False(minion.gameObject.activeSelf);
        Assert.Equal(1, Kills);
        Assert.True(Scene.Flare.gameObject.activeSelf);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Tap>(), t => t.transform.position.z == -3);

        var bosozoku = Await<Bosozoku>();
        // The bosozoku gets a vertical stroke from an offset of (0, 150) to its own position. The
        // specter below gets a sideways stroke from 150 on one side to 150 on the other.
        Run("swipe " + At(bosozoku, 0, 150) + " " + At(bosozoku));
        Assert.False(bosozoku.gameObject.activeSelf);

        var specter = Await<SpecterScript>();
        Run("swipe " + At(specter, -150) + " " + At(specter, 150));
        Assert.False(specter.gameObject.activeSelf);
        Assert.True(Kills >= 3);
        Assert.True(Scene.Trail.positionCount > 1);
    }

    [Fact]
    public void Kills_SwipeSegmentPassingOverASpecterBetweenFrames()
    {
        PlayTutorial();
        var specter = Await<SpecterScript>();

        // The two endpoints lie far to either side of the specter, 500 and 700 away, so only the
        // segment joining them crosses it.
        Run("swipe " + At(specter, -500) + " " + At(specter, 700));

        Assert.False(specter.gameObject.activeSelf);
    }

    [Fact]
    public void Timer_BestTimeKeptAcrossRestarts()
    {
        DieOnce();
        Click("end");
        // Time past five seconds at game end becomes the stored best, and the rebuilt title
        // formats it with the same GetTimeTextString.
        float time = Scene.ScoreManager.CurrentTime;
        Assert.True(time > 5);

        Scene = new Scene();

        Assert.Equal(time, PlayerPrefs.GetFloat("HighScore"));
        Assert.Contains("High Score: " + Scene.ScoreManager.GetTimeTextString(time), Program.Screen(Scene));
    }

    [Fact]
    public void FirstDeath_PausesWithTheContinueOffer_FreeContinueOrEnd()
    {
        DieOnce();
        // Three seconds into the offer, time scale is 0. A tap on a minion leaves it active, so
        // play is frozen.
        Run("wait 3");
        var screen = Program.Screen(Scene);
        Assert.Contains("time scale: 0 ", screen);
        Assert.Contains("buttons: freecontinue end\n", screen);
        var minion = UnityEngine.Object.FindObjectsOfType<Minion>().First();
        Run("tap " + At(minion));
        Assert.True(minion.gameObject.activeSelf);

        Click("freecontinue");

        Assert.Equal(GameManager.GameState.ChooseLifeScreen, State);
        // Using the free continue stores ContinuedBefore = 1. In the rebuilt Scene a second death
        // can still be ended with end.
        Assert.Equal(1, PlayerPrefs.GetInt("ContinuedBefore"));
        Scene = new Scene();
        DieOnce();
        Click("end");
        Assert.Equal(GameManager.GameState.GameEnd, State);
    }

    [Theory]
    [InlineData("finish", GameManager.GameState.ChooseLifeScreen)]
    [InlineData("skip", GameManager.GameState.GameEnd)]
    [InlineData("fail", GameManager.GameState.GameEnd)]
    public void AdContinue_FinishGrantsALife_SkipOrFailEnds(string answer, GameManager.GameState expected)
    {
        // With ContinuedBefore already 1, the offer shows adcontinue instead of freecontinue.
        PlayerPrefs.SetInt("ContinuedBefore", 1);
        DieOnce();
        Assert.Contains("buttons: adcontinue end\n", Run("wait 1"));
        Click("adcontinue");
        // Music is muted while the ad shows. After every answer it is unmuted again and Continues
        // is 0; only finish leads to ChooseLifeScreen.
        Assert.Contains("an ad is showing", Run("wait 1.5"));
        Assert.True(Settings.Instance.MusicSource.mute);

        Run("ad " + answer);

        Assert.Equal(expected, State);
        Assert.False(Settings.Instance.MusicSource.mute);
        Assert.Equal(0, Scene.GameManager.Continues);
    }

    [Theory]
    [InlineData(false, true, "Ads unsupported")]
    [InlineData(true, false, "timed out")]
    public void AdContinue_UnsupportedOrTimedOut_ErrorScreenCloseEnds(bool supported, bool ready, string error)
    {
        PlayerPrefs.SetInt("ContinuedBefore", 1);
        DieOnce();
        // If Advertisement is unsupported or never ready, the error screen names the cause within
        // six seconds, and closing it ends the game.
        Advertisement.isSupported = supported;
        Advertisement.NeverReady = !ready;
        Run("wait 1");
        Click("adcontinue");

        Assert.Contains(error, Run("wait 6"));

        Click("errorclose");
        Assert.Equal(GameManager.GameState.GameEnd, State);
    }

    [Fact]
    public void ChooseLife_RespawnSecondRun_SecondDeathEndsTheGame()
    {
        DieOnce();
        Click("freecontinue");
        Assert.Contains("buttons: respawn\n", Run("wait 0.5"));

        Click("respawn");
        // Respawn removes every Enemy at once. Two seconds later play resumes as InGameTwo at time
        // scale 1.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Enemy>());
        Run("wait 2");
        Assert.Equal(GameManager.GameState.InGameTwo, State);
        Assert.Equal(1f, Time.timeScale);

        // The second death in InGameTwo goes straight to GameEnd with no further offer.
        PlayUntilOut(GameManager.GameState.InGameTwo);
        Assert.Equal(GameManager.GameState.GameEnd, State);

        // The same buttons wake again with their screens in a second game.
        Click("playagain");
        // The free continue earlier in this test stored ContinuedBefore, so this game's first
        // death offers the ad. A finished ad then leads through respawn to InGameTwo again.
        PlayUntilOut(GameManager.GameState.InGameOne);
        Run("wait 1");
        Click("adcontinue");
        Run("wait 1.5", "ad finish");
        Click("respawn");
        Run("wait 2");
        Assert.Equal(GameManager.GameState.InGameTwo, State);
    }

    [Fact]
    public void GameOver_ShowsTimeKillsAndFact_PlayAgainAndClose()
    {
        DieOnce();
        Click("end");
        var screen = Run("wait 1");
        // DieOnce kills nothing, so the count is 0. The fact line picks its text from the kill
        // bands.
        Assert.Contains("Time: " + Scene.ScoreManager.GetTimeTextString(Scene.ScoreManager.CurrentTime), screen);
        Assert.Contains("KillCount: 0", screen);
        Assert.Contains("KillFact: The equivalent of: a ", screen);

        Click("playagain");
        Assert.Equal(GameManager.GameState.InGameOne, State);
        // After playagain the game-over text is gone within a second.
        Assert.DoesNotContain("KillCount", Run("wait 1"));
        PlayUntilOut(GameManager.GameState.InGameOne);
        Click("end");
        Click("close");
        Assert.Contains("buttons: start help\n", Run("wait 1"));

        // The tutorial was already shown in this Scene, so start leads to InGameOne within 1.5
        // seconds instead of TutorialScreen.
        Click("start");
        Run("wait 1.5");
        Assert.Equal(GameManager.GameState.InGameOne, State);
        bool hidden = false;
        // Hide runs its callback only once hiding has finished; a one-second wait is enough.
        Scene.GameOverScreen.Hide(() => hidden = true);
        Run("wait 1");
        Assert.True(hidden);
    }

    [Fact]
    public void Share_WritesThePngAndSharesTheTime()
    {
        DieOnce();
        Click("end");
        // Console output is captured to read the share line. The finally block puts the previous
        // writer back even if an assertion throws.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            Click("share");
            // Shortly after share, playagain is missing from the screen. Two seconds later the
            // buttons are back.
            Assert.DoesNotContain("playagain", Run("wait 0.2"));
            Run("wait 2");
        }
        finally
        {
            Console.SetOut(console);
        }

        // The screenshot is read from DataPath and its first four bytes are compared.
        var png = File.ReadAllBytes(Path.Combine(DataPath, "Subject8Screenshot.png"));
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.Take(4));
        // Bytes 18 and 19 are read as a big-endian 16-bit value: 3 * 256 + 192 = 960.
        Assert.Equal(960, png[18] * 256 + png[19]);
        var time = Scene.ScoreManager.GetTimeTextString(Scene.ScoreManager.CurrentTime);
        // The share line is found among the captured lines by its prefix, and it must contain the
        // formatted time.
        Assert.Contains(output.ToString().Split('\n'), l => l.StartsWith("share: ") && l.Contains("survived for " + time));
        Assert.Contains("buttons: playagain close share", Program.Screen(Scene));
    }

    [Fact]
    public void HelpMenu_MutesAreKept_HelpAndCredits()
    {
        // Both mutes are toggled from the help menu, then help text and credits are each opened
        // and closed.
        Assert.Contains("mutesfx", Run("click help"));
        Click("mutesfx");
        Click("mutemusic");
        Click("helpinfo");
        Assert.Contains("HelpText: Tap minions", Run("click closehelp"));
        Assert.DoesNotContain("HelpText", Run("wait 0.5"));
        Assert.Contains("CreditsText:", Run("click credits"));
        Run("click closecredits", "click help", "wait 0.5");
        Assert.DoesNotContain("mutesfx", Program.Screen(Scene));

        // In the rebuilt Scene the music stays muted and both buttons offer to unmute, so the
        // toggles persisted.
        Scene = new Scene();

        Assert.True(Settings.Instance.MusicSource.mute);
        var screen = Run("click help");
        Assert.Contains("MuteSFX: UNMUTE SOUNDS", screen);
        Assert.Contains("MuteMusic: UNMUTE MUSIC", screen);
    }

    [Fact]
    public void Juice_ReachesChromaHighPassAndShake()
    {
        PlayTutorial();
        float cutoff = Scene.HighPass.cutoffFrequency;

        // Juice of 30 reaches three outputs within 0.1 seconds: aberration above 0.5, a changed
        // high-pass cutoff and a camera moved off x = 0.
        CameraJuicer.Instance.AddJuice(30);
        Run("wait 0.1");

        Assert.True(Scene.Chroma.GetFloat("_AberrationScaleMultiplier") > 0.5f);
        Assert.NotEqual(cutoff, Scene.HighPass.cutoffFrequency);
        Assert.NotEqual(0, Scene.Camera.transform.position.x);
    }

    [Fact]
    public void Escape_Quits()
    {
        Run("key escape");

        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void BoundingBox_Rules()
    {
        var box = new TwoDimensionalBoundingBox(0, 0, 1);

        // In these checks the box spans -1 to 1 on each axis. The low edge counts as inside and
        // the high edge does not, so (-1, 0) hits while (1, 0) and (0, 1) miss.
        Assert.True(box.Intersects(-1, 0));
        Assert.False(box.Intersects(1, 0));
        Assert.False(box.Intersects(0, 1));
        Assert.True(box.Intersects(new TwoDimensionalBoundingBox(1.5f, 0, 1)));
        Assert.True(box.Intersects(new TwoDimensionalBoundingBox(0, 0, 5)));
        Assert.False(box.Intersects(new TwoDimensionalBoundingBox(3.5f, 0, 1)));
        Assert.False(box.Intersects(new TwoDimensionalBoundingBox(0, -3.5f, 1)));
        // The distance is measured from the box edge, and it is negative inside: (0, 0.5) gives
        // 0.5 - 1 = -0.5. (4, 5) lies 3 and 4 past the edges, giving 5.
        Assert.Equal(2, box.BoundsDistance(0, 3));
        Assert.Equal(2, box.BoundsDistance(-3, 0));
        Assert.Equal(-0.5f, box.BoundsDistance(0, 0.5f));
        Assert.Equal(0, box.BoundsDistance(1, 0));
        Assert.Equal(5, box.BoundsDistance(4, 5));
    }
}
