using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static player loop: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A scene built as the example builds it, from empty PlayerPrefs (with what saved sets
/// first), driven by the example's commands.</summary>
public class Play
{
    public readonly Host host = new Host(null);

    public Play(string scene, Action saved = null)
    {
        Console.SetOut(TextWriter.Null);
        saved?.Invoke();
        host.Load(scene);
    }

    public GameManager gm => host.manager;

    public Play Do(params string[] commands)
    {
        foreach (var command in commands) host.Do(command);
        return this;
    }

    public string Look() => host.Look();

    /// <summary>No error was logged, by a message or a coroutine.</summary>
    public void NoErrors() => Assert.Empty(Engine.errors);
}
