/*
 * Each test gets a fresh Scene and its own temporary data folder, which is named by a Guid, passed
 * through an environment variable and deleted when the test is disposed. Play is driven only
 * through Program.Run text commands. The helpers chain these into clicks, the tutorial's taps and
 * swipes, and waits, then read the state, kills, screen positions and texts back from the scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's world is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh scene over a data folder of its own, driven through the host's commands.
/// </summary>
public abstract class Harness : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());
    protected Scene Scene;

    protected Harness()
    {
        // The variable is set before the Scene is built, so the new scene can already see this
        // test's folder.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Scene = new Scene();
    }

    public void Dispose()
    {
        Directory.Delete(DataPath, true);
    }

    protected GameManager.GameState State
    {
        get { return Scene.GameManager.State; }
    }

    protected int Kills
    {
        get { return Scene.GameManager.TotalKills; }
    }

    /// <summary>
    /// Runs the commands; returns the last screen.
    /// </summary>
    protected string Run(params string[] commands)
    {
        // With no commands the loop never runs, so null is returned.
        string screen = null;
        foreach (var command in commands)
        {
            screen = Program.Run(Scene, command);
        }
        return screen;
    }

    protected void Click(string button)
    {
        // A click counts only if the reply begins with "state:".
        Assert.StartsWith("state:", Run("click " + button));
    }

    protected void PlayTutorial()
    {
        Click("start");
        Run("wait 1.5", "tap 1223 672", "wait 0.5");
        Assert.True(((TutorialScreen)Scene.GameManager.TutorialScreen).Bosozoku.gameObject.activeSelf);
        Run("swipe 1223 750 1223 600", "wait 0.5");
        Assert.True(((TutorialScreen)Scene.GameManager.TutorialScreen).Specter.gameObject.activeSelf);
        Run("swipe 1100 680 1350 680", "wait 0.5");
    }

    /// <summary>
    /// Plays until an enemy of the kind is well on screen.
    /// </summary>
    protected T Await<T>() where T : Enemy
    {
        // This tries 200 times with 0.1 s of play between them, about 20 seconds in all. An enemy
        // qualifies once its screen x is below 1800.
        for (int i = 0; i < 200; i++)
        {
            var enemy = UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(e => Pixels(e).x < 1800);
            if (enemy != null)
            {
                return enemy;
            }
            Run("wait 0.1");
        }
        throw new Exception("no " + typeof(T).Name + " came");
    }

    /// <summary>
    /// Plays without a touch until the state leaves the given one.
    /// </summary>
    protected void PlayUntilOut(GameManager.GameState state)
    {
        // This allows at most 60 one-second waits before the assert requires the state to have
        // changed.
        for (int i = 0; i < 60 && State == state; i++)
        {
            Run("wait 1");
        }
        Assert.NotEqual(state, State);
    }

    protected void DieOnce()
    {
        PlayTutorial();
        PlayUntilOut(GameManager.GameState.InGameOne);
        Assert.Equal(GameManager.GameState.FirstDeath, State);
    }

    protected Vector3 Pixels(Component component)
    {
        return Scene.Camera.WorldToScreenPoint(component.transform.position);
    }

    protected string At(Component component, float dx = 0, float dy = 0)
    {
        var point = Pixels(component);
        // The result is "x y", the form that tap and swipe commands take.
        return (point.x + dx) + " " + (point.y + dy);
    }

    protected string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }
}
