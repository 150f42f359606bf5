using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Runs the host as a player does: in a folder of its own, commands on standard input.</summary>
static class HostRun
{
    /// <summary>Accepts the agreement, leaves the tutorial and closes the check-in panel it opens.</summary>
    public const string Ready = "toggle HasRead;click StartBtn;click Next;click Next;click Close;click CloseSignBtn;";

    /// <summary>Opens the free picture 1004010002Tree: 4 by 4 tiles at columns and rows 8 to 11.</summary>
    public const string OpenTree = "click PictureCell 1;wait 1;";

    /// <summary>Paints every tile of the open Tree with its colour.</summary>
    public const string FinishTree = "click ColorBtn 0;tap 9 11;tap 10 11;tap 8 10;tap 9 10;tap 10 10;tap 11 10;click ColorBtn 1;tap 9 9;tap 10 9;tap 9 8;tap 10 8;";

    public static string NewFolder() => Directory.CreateTempSubdirectory("game").FullName;

    /// <summary>The host's output; it fails on any exception or refused command the run printed.</summary>
    public static string Run(string folder, string commands, bool ads = false)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"" + (ads ? " --ads" : ""))
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        using var process = Process.Start(start);
        process.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.DoesNotContain("exception", output);
        Assert.DoesNotContain("host: ", output.Replace("host: wrote", ""));
        return output;
    }

    /// <summary>What each `show` of the run listed, in order.</summary>
    public static string[] Shows(string output)
        => output.Split("UIRoot\n").Skip(1).Select(s => string.Join("\n", s.Split('\n').TakeWhile(l => l.StartsWith("  ")))).ToArray();

    public static int Count(string output, string text) => output.Split(text).Length - 1;
}
