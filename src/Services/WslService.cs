using System.ComponentModel;
using System.Diagnostics;
using System.Text;

namespace VSCodeSuperLauncher.Services;

public static class WslService
{
    /// <summary>
    /// The installed distributions, as `wsl.exe --list --quiet` names them, one a line of its
    /// UTF-16LE output; empty when wsl.exe is missing or fails.
    /// </summary>
    public static IReadOnlyList<string> GetInstalledDistros()
    {
        var info = new ProcessStartInfo("wsl.exe", "--list --quiet")
        {
            RedirectStandardOutput = true,
            UseShellExecute = false,
            CreateNoWindow = true,
            StandardOutputEncoding = Encoding.Unicode,
        };
        try
        {
            using var process = Process.Start(info)!;
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            if (process.ExitCode != 0) return [];
            return output.Split('\n', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        }
        catch (Win32Exception)
        {
            return [];
        }
    }
}
