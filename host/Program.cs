/*
 * Drives the game from the console. Main builds a Scene, prints its screen, then runs one command
 * per input line until input ends or the application asks to quit. Run turns each command into one
 * of four things: mouse position and held state, a key press, an ad answer, or a direct call of a
 * registered button action. It then advances the world by whole frames of FrameTime through Frames
 * and returns either the new screen or a one-line refusal. Screen gathers the game manager's
 * state, time scale, continues and kills, the texts found, the buttons a click would accept, and
 * the screen pixels of enemies and tutorial icons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// The start: builds the scene, runs frames of 1/60 s and turns typed commands into touches and
/// button presses, printing the screen after each.
/// </summary>
public static class Program
{
    private const float FrameTime = 1 / 60f;
    private const int SwipeFrames = 6;

    /// <summary>
    /// Maps the word after ad to the result handed to the showing ad; any other word fails the
    /// guard and falls to unknown command.
    /// </summary>
    private static readonly Dictionary<string, ShowResult> _adAnswers = new Dictionary<string, ShowResult>
    {
        { "finish", ShowResult.Finished },
        { "skip", ShowResult.Skipped },
        { "fail", ShowResult.Failed },
    };

    public static void Main()
    {
        var scene = new Scene();
        Console.WriteLine("commands: wait S | tap X Y | swipe X1 Y1 X2 Y2 | click NAME | ad finish|skip|fail | key escape");
        Console.Write(Screen(scene));
        string line;
        // Frames also checks the quit flag, so a long wait ends early once the game asks to quit.
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Run(scene, line));
        }
    }

    /// <summary>
    /// Carries out one command; returns the screen, or why the command was refused.
    /// </summary>
    public static string Run(Scene scene, string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A word that is not an invariant-culture number becomes NaN, so tap 3 x gives [3, NaN],
        // numeric is false and the line falls to unknown command.
        var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
        bool numeric = !numbers.Any(float.IsNaN);
        switch (words.FirstOrDefault())
        {
            case "wait" when numeric && numbers.Length == 1:
                // wait 0.5 gives 0.5 / (1/60) = 30 frames; a negative wait gives a negative count
                // and steps nothing.
                Frames((int)Math.Round(numbers[0] / FrameTime));
                break;
            case "tap" when numeric && numbers.Length == 2:
                // A tap is one held frame then one released frame at the same point.
                Press(numbers[0], numbers[1]);
                Release();
                break;
            case "swipe" when numeric && numbers.Length == 4:
                Press(numbers[0], numbers[1]);
                // swipe 0 0 60 0 moves the held pointer to x = 10, 20, … 60, one frame each, so
                // with press and release it takes 8 frames.
                for (int i = 1; i <= SwipeFrames; i++)
                {
                    float t = (float)i / SwipeFrames;
                    Input.mousePosition = new Vector3(numbers[0] + (numbers[2] - numbers[0]) * t, numbers[1] + (numbers[3] - numbers[1]) * t, 0);
                    Frames(1);
                }
                Release();
                break;
            case "click" when words.Length == 2:
                // Refusals return before any frame runs, so the world does not advance and no
                // screen is printed.
                if (!scene.Buttons.TryGetValue(words[1], out var button) || !button.Button.gameObject.activeInHierarchy)
                {
                    return words[1] + " is not on screen\n";
                }
                if (!button.Button.interactable)
                {
                    return words[1] + " is not interactable\n";
                }
                // Runs the action stored beside the Button in Scene.Buttons directly, then one
                // frame so its effects reach the screen.
                button.Click();
                Frames(1);
                break;
            case "ad" when words.Length == 2 && _adAnswers.ContainsKey(words[1]):
                if (!Advertisement.Answer(_adAnswers[words[1]]))
                {
                    return "no ad is showing\n";
                }
                Frames(1);
                break;
            case "key" when words.Length == 2 && words[1] == "escape":
                Input.PressKey(KeyCode.Escape);
                Frames(1);
                break;
            // A blank or all-space line splits into no words: nothing is printed and no frame
            // runs.
            case null:
                return string.Empty;
            default:
                return "unknown command: " + line + "\n";
        }
        return Screen(scene);
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.QuitRequested; i++)
        {
            World.Step(FrameTime);
        }
    }

    private static void Press(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Input.MouseHeld = true;
        Frames(1);
    }

    private static void Release()
    {
        Input.MouseHeld = false;
        Frames(1);
    }

    public static string Screen(Scene scene)
    {
        var screen = new StringBuilder();
        var game = scene.GameManager;
        screen.AppendLine($"state: {game.State} | time scale: {Time.timeScale:0.##} | continues: {game.Continues} | kills: {game.TotalKills}");
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            screen.AppendLine(text.gameObject.name + ": " + text.text);
        }
        // Lists only what click would accept: active in the hierarchy and interactable.
        var buttons = scene.Buttons.Where(b => b.Value.Button.gameObject.activeInHierarchy && b.Value.Button.interactable).Select(b => b.Key);
        screen.AppendLine("buttons: " + string.Join(" ", buttons));
        foreach (var enemy in UnityEngine.Object.FindObjectsOfType<Enemy>())
        {
            screen.AppendLine($"enemy {enemy.GetType().Name} at {Pixels(scene, enemy)}");
        }
        foreach (var icon in UnityEngine.Object.FindObjectsOfType<TutorialIcon>())
        {
            screen.AppendLine($"tutorial {icon.KillDir} at {Pixels(scene, icon)}");
        }
        if (Advertisement.Showing)
        {
            screen.AppendLine("an ad is showing: ad finish, ad skip or ad fail");
        }
        return screen.ToString();
    }

    private static string Pixels(Scene scene, Component component)
    {
        // World positions are projected through the scene camera and rounded to whole pixels.
        var point = scene.Camera.WorldToScreenPoint(component.transform.position);
        return $"{point.x:0} {point.y:0}";
    }
}
