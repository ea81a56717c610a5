/*
 * Shows a running survival time or the saved best time in a UI Text, and stores the best time in
 * PlayerPrefs. Other code reaches it through the static Instance set in Awake, and starts, resumes
 * or stops the timer; CommitTime records the result and ShowBestTime displays the stored record.
 * Update adds scaled frame time while the timer runs, so setting Time.timeScale to zero also
 * freezes the count.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    public Text text;
    public GameObject textGo;
    public static ScoreManager Instance;
    public float CurrentTime { get; private set; } = 0.0f;

    private const string _highScore = "HighScore";

    public enum Mode
    {
        HighScore,
        CurrentScore,
        GameOver
    }

    private Mode _backingMode;
    /// <summary>
    /// Setting GameOver hides textGo and any other mode shows it; SetActive is called only when the
    /// visibility actually changes.
    /// </summary>
    public Mode CurrentMode
    {
        get
        {
            return _backingMode;
        }
        set
        {
            _backingMode = value;
            bool display = _backingMode != Mode.GameOver;
            if (display != textGo.activeSelf)
            {
                textGo.SetActive(display);
            }
        }
    }
    private bool _started;

    /// <summary>
    /// Both builders are cleared and reused on every call, so per-frame text updates do not create
    /// new builders.
    /// </summary>
    private StringBuilder _timeTextSb = new StringBuilder(256);
    private StringBuilder _sb = new StringBuilder(512);

    void Awake()
    {
        Instance = this;
        SetText(0.0f);
    }

    public void StartTimer()
    {
        CurrentTime = 0.0f;
        SetText(0.0f);
        _started = true;
    }

    public void ResumeTimer()
    {
        _started = true;
    }

    public void EndTimer()
    {
        _started = false;
    }

    /// <summary>
    /// GetFloat yields 0 for a missing key, so the HasKey test makes sure the first run is stored
    /// even if it lasted 0 seconds; after that only a longer time replaces the record.
    /// </summary>
    public void CommitTime()
    {
        var oldTime = PlayerPrefs.GetFloat(_highScore);
        if (oldTime < CurrentTime || !PlayerPrefs.HasKey(_highScore))
        {
            PlayerPrefs.SetFloat(_highScore, CurrentTime);
        }

        PlayerPrefs.Save();
    }

    public void ShowBestTime()
    {
        var time = PlayerPrefs.HasKey(_highScore) ? PlayerPrefs.GetFloat(_highScore) : 0;
        SetText(time);
    }

    /// <summary>
    /// Formats as minutes:seconds with seconds rounded to two places: 125.456 gives minutes 2 and
    /// seconds 5.46, so "02:05.46". Seconds use the default float ToString, so 65.5 gives
    /// "01:05.5".
    /// </summary>
    public string GetTimeTextString(float time)
    {
        _timeTextSb.Length = 0;
        int minutes = Mathf.FloorToInt(time / 60.0f);
        float seconds = (float)System.Math.Round((time % 60.0f), 2);
        if (minutes < 1)
        {
            _timeTextSb.Append("00");
        }
        else if (minutes < 10)
        {
            _timeTextSb.Append("0");
            _timeTextSb.Append(minutes.ToString());
        }
        else
        {
            _timeTextSb.Append(minutes.ToString());
        }

        _timeTextSb.Append(":");

        if (seconds < 10)
        {
            _timeTextSb.Append("0");
            _timeTextSb.Append(seconds.ToString());
        }
        else
        {
            _timeTextSb.Append(seconds.ToString());           
        }

        return _timeTextSb.ToString();

    }

    void Update()
    {
        if (_started)
        {
            CurrentTime += Time.deltaTime;
            SetText(CurrentTime);
        }
    }

    private void SetText(float time)
    {
        _sb.Length = 0;
        // Any mode other than CurrentScore, including GameOver, gets the "High Score: " label.
        _sb.Append(CurrentMode == Mode.CurrentScore ? "Score: " : "High Score: ");
        _sb.Append(GetTimeTextString(time));
        text.text = _sb.ToString();
    }
}
