/*
 * Central state machine for a run, reached through the static Instance. Each transition through
 * SetState first tears down the old state and then sets up the new one, switching UI, juicers,
 * trail, score timer, waves and enemies. A run goes from the title, through an optional tutorial
 * and the first phase, to a first death with a continue screen. From there it either passes the
 * choose-life screen, respawn sequence and second phase, or goes straight to the end screen.
 * Buttons, the player trigger and enemies call the public methods to drive these moves and count
 * kills.
 */
using System.Collections.Generic;
using PrireLio;
using UnityEngine;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    public GameObject ActiveGame;

    public GameObject TitleUI;
    public GameObject ScoreUI;

    public ScoreManager ScoreManager;

    public enum GameState
    {
        None,
        TitleScreen,
        TutorialScreen,
        InGameOne,
        FirstDeath,
        InGameTwo,
        GameEnd,
        ChooseLifeScreen,
        RespawnPeriod,
    }
    private GameState _state;
    public GameState State { get { return _state; } }

    public static GameManager Instance;

    public WaveDataProcessor WaveProcessor;

    #region BoolParameters
    public bool ShowedTutorial = false;
    public bool IPhoneXDebugMode = false;
    #endregion

    #region Screens
    [Header("Screens")]
    public GameObject EndGameCanvas;
    public ShowableScreen EndGameScreen;
    public ShowableScreen TutorialScreen;
    public ShowableScreen ChooseLifeScreen;
    #endregion

    #region Juicers
    [Header("Juicers")]
    public BaseJuicer ChromaJuicer;
    public BaseJuicer AudioJuicer;
    public BaseJuicer CamShakeJuicer;
    #endregion

    #region Respawn Stuff
    [Header("Respawn Stuff")]
    public SpriteRenderer Subject8Basic;
    public GameObject ExplosionSequence;
    #endregion

    #region Debug Options
    [Header("Debug Options")]
    public bool GameCanEnd;
    public bool SkipTitleScreen;
    public bool SkipToSpecificWave;
    public int BlockToSkipTo;
    public int WaveToSkipTo;
    #endregion

    public int Continues;
    public int TotalKills { get; private set; }

    private int _deathCount = 0;

    void Start()
    {
        // Instance is assigned in Start, so scripts reading GameManager.Instance before this runs
        // see null.
        Instance = this;
        SetState(GameState.TitleScreen);
        if (SkipTitleScreen)
        {
            SetState(GameState.InGameOne);
        }
        Application.targetFrameRate = 60;
    }

    public void EndGame()
    {
        // Hits are ignored when ending is disabled for debugging and while the continue screen or
        // respawn sequence is up. A hit in the second phase ends the game, and a hit in any other
        // state counts as the first death.
        if (!GameCanEnd || _state == GameState.FirstDeath || _state == GameState.RespawnPeriod)
            return;

        if (_state == GameState.InGameTwo)
        {
            SetState(GameState.GameEnd);
        }
        else
        {
            SetState(GameState.FirstDeath);
        }
    }

    public void ChooseLife()
    {
        Continues--;
        SetState(GameState.ChooseLifeScreen);
    }

    public void DispelChooseLifeScreen()
    {
        SetState(GameState.RespawnPeriod);
    }

    public void FinishRespawn()
    {
        SetState(GameState.InGameTwo);
    }

    public void ChooseDeath()
    {
        // Setting the state directly to InGameTwo makes SetState run the InGameTwo teardown before
        // entering GameEnd: the timer is committed, waves stop and enemies are removed.
        _state = GameState.InGameTwo;
        SetState(GameState.GameEnd);
    }

    public void IncrementKills()
    {
        TotalKills++;
    }

    public void SetState(GameState state)
    {
        // Asking for the current state again does nothing, so neither teardown nor setup runs
        // twice.
        if (_state == state)
            return;

        switch (_state)
        {
            case GameState.TitleScreen:
                TitleUI.SetActive(false);
                break;
            case GameState.TutorialScreen:
                TutorialScreen.Hide();
                break;
            case GameState.InGameOne:
                ScoreManager.EndTimer();
                // Leaving the first phase ends the timer and fades time toward a pause while the
                // continue choice is shown.
                TimeFader.Instance.FadeToPause(false, null);
                break;
            case GameState.FirstDeath:
                ContinueScreen.Instance.Hide(true);
                
                break;
            case GameState.ChooseLifeScreen:
                ChooseLifeScreen.Hide();
                // Enemies still on screen die with their own death handling but add no deaths to
                // DeathListener. Time then fades back to normal, and the player sprite becomes
                // fully transparent until InGameTwo sets it back to white.
                EraseEnemies(false, false);
                TimeFader.Instance.FadeToNormal(false, null);
                Subject8Basic.color = new Color(0, 0, 0, 0);
                break;
            case GameState.InGameTwo:
                ActiveGame.SetActive(false);
                ScoreManager.EndTimer();
                ScoreManager.CommitTime();
                WaveProcessor.Deactivate();
                // Instant removal returns every active enemy to its pool without death effects.
                EraseEnemies(true);
                TimeFader.Instance.FadeToNormal(true, null);
                ContinueScreen.Instance.Hide(true);
                break;
            case GameState.GameEnd:
                EndGameScreen.Hide();
                EndGameCanvas.SetActive(false);
                break;
            default:
                break;
        }

        _state = state;
        // Camera juice is reset on every real transition, after teardown and before setup.
        CameraJuicer.Instance.Reset();

        switch (_state)
        {
            case GameState.TitleScreen:
                TitleUI.SetActive(true);
                ScoreUI.SetActive(true);
                ScoreManager.ShowBestTime();
                ChromaJuicer.Enable();
                CamShakeJuicer.Disable();
                AudioJuicer.Disable();
                CameraJuicer.Instance.SetMode(CameraJuicer.JuiceMode.Smooth);
                ScoreManager.CurrentMode = ScoreManager.Mode.HighScore;
                TrailManager.Instance.DisableLine();
                break;
            case GameState.TutorialScreen:
                TutorialScreen.Show();
                ScoreUI.SetActive(false);
                ShowedTutorial = true;
                TrailManager.Instance.EnableLine();
                break;
            case GameState.InGameOne:
                // Each new run clears the kill count before the waves start.
                TotalKills = 0;
                ActiveGame.SetActive(true);
                ScoreManager.CurrentMode = ScoreManager.Mode.CurrentScore;
                ScoreManager.StartTimer();
                ScoreUI.SetActive(true);
                CamShakeJuicer.Enable();
                AudioJuicer.Enable();
                ChromaJuicer.Enable();
                CameraJuicer.Instance.SetMode(CameraJuicer.JuiceMode.Pulse);
                TrailManager.Instance.EnableLine();
                // The debug skip starts waves at a chosen block and wave index instead of the
                // beginning.
                if (SkipToSpecificWave)
                {
                    WaveProcessor.ActivateWithSkip(BlockToSkipTo, WaveToSkipTo);
                }
                else
                {
                    WaveProcessor.Activate();
                }
                break;
            case GameState.FirstDeath:
                TrailManager.Instance.DisableLine();
                ContinueScreen.Instance.Show();
                break;
            case GameState.ChooseLifeScreen:
                ChooseLifeScreen.Show(true);
                break;
            case GameState.RespawnPeriod:
                // The explosion sequence plays during the respawn period; FinishRespawn moves the
                // game on to InGameTwo.
                ExplosionSequence.SetActive(true);
                break;
            case GameState.InGameTwo:
                // The timer ended on leaving InGameOne is continued with ResumeTimer here, not
                // restarted with StartTimer.
                ScoreManager.ResumeTimer();
                TrailManager.Instance.EnableLine();
                Subject8Basic.color = new Color(1, 1, 1, 1);
                break;
            case GameState.GameEnd:
                TrailManager.Instance.DisableLine();
                ScoreManager.ShowBestTime();
                EndGameCanvas.SetActive(true);
                ScoreManager.CurrentMode = ScoreManager.Mode.GameOver;
                EndGameScreen.Show();
                break;
            default:
                break;
        }
    }

    void Update()
    {
        // Escape quits the application from any state.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    void EraseEnemies(bool instant, bool triggerFlare = true)
    {
        // FindObjectsOfType returns only active enemies, so pooled, deactivated ones are
        // untouched. The instant path recycles each one through Remove, and the other path calls
        // Die on each.
        var enemies = FindObjectsOfType<Enemy>();
        if(instant)
        {
            foreach(var enemy in enemies)
            {
                enemy.Remove();
            }
        }
        else
        {
            foreach(var enemy in enemies)
            {
                enemy.Die(triggerFlare);
            }
        }
    }
}
