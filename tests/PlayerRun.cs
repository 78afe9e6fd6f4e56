using System.Diagnostics;

namespace Tests;

/// <summary>Runs the console player as a user would: a data folder of its own, commands on its input.</summary>
public sealed class PlayerRun
{
    public string Data { get; } = Directory.CreateTempSubdirectory("player-").FullName;
    public string Output { get; private set; } = "";
    public int ExitCode { get; private set; }
    /// <summary>The device's language and region (LC_ALL) for the next run; null keeps the machine's.</summary>
    public string? Culture { get; set; }

    /// <summary>Lines of PlayerPrefs.txt to start with: key, kind (i, f, s), value.</summary>
    public PlayerRun Prefs(params (string key, string kind, object value)[] prefs)
    {
        File.WriteAllLines(Path.Combine(Data, "PlayerPrefs.txt"), prefs.Select(p => p.key + "\t" + p.kind + "\t" + p.value));
        return this;
    }

    public PlayerRun Run(params string[] commands)
    {
        string player = Path.Combine(AppContext.BaseDirectory, "Player.dll");
        ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = AppContext.BaseDirectory };
        info.ArgumentList.Add(player);
        info.ArgumentList.Add("--data");
        info.ArgumentList.Add(Data);
        if (Culture != null) info.Environment["LC_ALL"] = Culture;
        using Process process = Process.Start(info)!;
        Task<string> output = process.StandardOutput.ReadToEndAsync();
        foreach (string command in commands) process.StandardInput.WriteLine(command);
        process.StandardInput.Close();
        if (!process.WaitForExit(60000)) process.Kill();
        Output = output.Result;
        ExitCode = process.ExitCode;
        return this;
    }

    /// <summary>What the player printed after the last `show` of the run (from its state line on).</summary>
    public string LastShow
    {
        get
        {
            int at = Output.LastIndexOf("\nstate ", StringComparison.Ordinal);
            return at < 0 ? "" : Output.Substring(at + 1);
        }
    }

    public string PrefsText
    {
        get
        {
            string file = Path.Combine(Data, "PlayerPrefs.txt");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }
    }
}
