using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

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
        foreach (var (field, value) in initialStatics) field.SetValue(null, value);
        Host.Output = null;
        Host.Reset(dataPath);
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
