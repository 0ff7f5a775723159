using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static player loop: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A scene built as the example builds it, from empty PlayerPrefs (with what saved sets
/// first), driven by the example's commands; what it prints is kept in output.</summary>
public class Play
{
    public readonly StringWriter output = new StringWriter();
    public readonly Host host = new Host(null);

    public Play(string scene, Action saved = null)
    {
        Console.SetOut(output);
        saved?.Invoke();
        host.Load(scene);
    }

    public GameManager gm => host.manager;

    /// <summary>Runs the commands, each given 0.5 s: "tap*N" pages N text lines, "next" one, "back"
    /// presses back, "item N" slot N; a script is the commands split by ';'.</summary>
    public Play Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            if (command.StartsWith("tap*"))
                for (int i = int.Parse(command.Substring(4)); i > 0; i--) { host.Do("call BtnManager.BtnTap"); host.Do("wait 0.3"); }
            else host.Do(command == "next" ? "call BtnManager.BtnTap" : command == "back" ? "call BtnManager.BtnBack"
                : command.StartsWith("item ") ? "call BtnManager.BtnItem " + command.Substring(5) : command);
            host.Do("wait 0.5");
        }
        return this;
    }

    public Play Script(string script) => Do(script.Split(';', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries));

    /// <summary>Runs the commands as they are, with no wait between them.</summary>
    public Play Just(params string[] commands)
    {
        foreach (var command in commands) host.Do(command);
        return this;
    }

    public string Look() => host.Look();

    /// <summary>No error was logged, by a message or a coroutine.</summary>
    public void NoErrors() => Assert.Empty(Engine.errors);
}
