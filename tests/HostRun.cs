using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>Runs the host as a player does: in a folder of its own, commands on standard input.</summary>
static class HostRun
{
    public static string NewFolder() => Directory.CreateTempSubdirectory("game").FullName;

    /// <summary>The host's output; it fails on any exception the run printed.</summary>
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
}
