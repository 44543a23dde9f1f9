using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts as a fresh start of the app: the game's static fields are back at their
/// initial values, the engine is reset and PlayerPrefs live in a new empty folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly List<(FieldInfo field, object value)> initialStatics = typeof(GameManager).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null))).ToList();

    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "ninja-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Host.Output = null;
        Relaunch();
        UnityEngine.Random.InitState(1);
    }

    /// <summary>Quits the app and launches it again: statics back to their start, PlayerPrefs kept.</summary>
    protected void Relaunch()
    {
        foreach (var (field, value) in initialStatics) field.SetValue(null, value);
        Host.Reset(dataPath);
    }

    /// <summary>Loads the scene the start builds, as the start does.</summary>
    protected void StartGame()
    {
        Host.RegisterScene("GameScene", GameScene.Build);
        Host.LoadScene("GameScene");
        Host.Wait(1.5f);
    }

    /// <summary>Clicks a button and lets its panels scale in or out.</summary>
    protected static void Press(string button)
    {
        Click(button);
        Host.Wait(0.3f);
    }

    protected static void Click(string button) => Assert.True(Host.Click(button), "no button " + button + " in " + string.Join(", ", Host.ButtonNames()));

    protected static bool OnScreen(string text) => Host.ScreenText().Contains(text);

    protected static GameManager.GameState State => GameManager.Instance.gameState;

    /// <summary>Runs frames until the condition holds, for at most the given seconds.</summary>
    protected static void WaitUntil(Func<bool> condition, float seconds = 90f)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) Host.Frame();
        Assert.True(condition(), "timed out");
    }

    /// <summary>Presses play and waits through the cinematic (or the restart) to the pre-game.</summary>
    protected static void PlayToPreGame()
    {
        Click("play");
        WaitUntil(() => State == GameManager.GameState.preGame, 10f);
        Host.Wait(0.2f);
    }

    protected static KeyCode KeyFor(AttackColor color) => color == AttackColor.Blue ? KeyCode.LeftArrow : KeyCode.RightArrow;

    /// <summary>Waits for the next enemy to spawn ahead.</summary>
    protected static Enemy NextEnemy()
    {
        WaitUntil(() => SpawnManager.Instance.GetNextEnemy() != null, 20f);
        return SpawnManager.Instance.GetNextEnemy();
    }

    /// <summary>Attacks the next enemy with its own colour (both for a door) and lets the attack land.</summary>
    protected static void AttackNext()
    {
        Enemy next = NextEnemy();
        if (next.attackColor == AttackColor.Both) Host.PressKeys(KeyCode.LeftArrow, KeyCode.RightArrow);
        else Host.PressKeys(KeyFor(next.attackColor));
        Host.Wait(0.6f);
    }

    /// <summary>Kills enemies until the score reaches the given value.</summary>
    protected static void KillUntilScore(int score)
    {
        while (GameManager.Instance.score < score)
        {
            Assert.NotEqual(GameManager.GameState.gameOver, State);
            AttackNext();
        }
    }

    protected static void PlayOneKillToGameOver()
    {
        PlayToPreGame();
        KillUntilScore(1);
        WaitForGameOver();
    }

    /// <summary>Stands still until the crumbling floor ends the run, then lets the end screen come.</summary>
    protected static void WaitForGameOver()
    {
        WaitUntil(() => State == GameManager.GameState.gameOver);
        Host.Wait(3f);
    }

    protected static void LoadTestScene(Action build)

    {
        Host.RegisterScene("Test", build);
        Host.LoadScene("Test");
    }

    protected static bool Printed(string text) => Host.Printed.Any(l => l != null && l.Contains(text));

    public void Dispose()
    {
        Host.Reset(dataPath);
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
