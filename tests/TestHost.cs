using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene as the example does, on a fresh data folder, and captures what the game prints.
/// </summary>
public static class TestHost
{
    public static string NewDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    }

    public static string Start(string scene = "Game")
    {
        string path = NewDataPath();
        Program.Start(path, scene);
        return path;
    }

    /// <summary>
    /// Runs the example's commands and returns what was printed meanwhile.
    /// </summary>
    public static string Run(params string[] commands)
    {
        return Capture(() =>
        {
            foreach (string command in commands)
            {
                Program.Run(command);
            }
        });
    }

    /// <summary>
    /// Runs the code and returns what was printed meanwhile.
    /// </summary>
    public static string Capture(Action code)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            code();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
