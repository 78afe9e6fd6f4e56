using UnityEngine;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Tests;

/// <summary>
/// The game started in this process the way the player starts it (a second start: the intro seen),
/// for the rule tests: they drive it with the player's commands and read its objects.
/// </summary>
public sealed class GameSession
{
    private readonly StringWriter _log = new StringWriter();

    public GameSession()
    {
        string data = Directory.CreateTempSubdirectory("session-").FullName;
        File.WriteAllText(Path.Combine(data, "PlayerPrefs.txt"), "IntroDone\ti\t1\n");
        Console.SetOut(_log);
        Player.Start(new[] { "--data", data });
        Do("wait 3");
    }

    /// <summary>Runs the commands; returns what the game logged meanwhile.</summary>
    public string Do(params string[] commands)
    {
        int from = _log.GetStringBuilder().Length;
        foreach (string command in commands) Player.Run(command);
        return _log.ToString().Substring(from);
    }

    /// <summary>Runs an action in the game and one frame after it; returns what the game logged.</summary>
    public string Do(Action action)
    {
        int from = _log.GetStringBuilder().Length;
        action();
        Player.Run("frames 1");
        return _log.ToString().Substring(from);
    }
}

[CollectionDefinition(nameof(GameSession))]
public class GameSessionCollection : ICollectionFixture<GameSession>
{
}

/// <summary>Runs a class's tests in the order of their names, as one session goes on from test to test.</summary>
public class ByName : ITestCaseOrderer
{
    public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
    {
        return testCases.OrderBy(t => t.TestMethod.Method.Name);
    }
}
