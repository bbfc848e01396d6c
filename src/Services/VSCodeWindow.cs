using System.Collections.Generic;

namespace VSCodeSuperLauncher.Services;

/// <summary>
/// Represents a discovered VS Code window
/// </summary>
/// <param name="Handle">The window handle (HWND)</param>
/// <param name="Title">The window title</param>
/// <param name="Segments">Parsed segments from the title (e.g., ["project", "file.cs", "path"])</param>
/// <param name="Remote">Remote name from title (e.g., "wsl", "ssh-remote", "codespaces")</param>
/// <param name="RemoteHost">Remote host identifier (e.g., "Ubuntu", "CONTOSO_SERVER")</param>
/// <param name="IsVisible">Whether the window is visible</param>
/// <param name="IsMinimized">Whether the window is minimized</param>
/// <param name="IsCloaked">Whether the window is cloaked (hidden by DWM, typically on another virtual desktop)</param>
/// <param name="IsOffMonitor">Whether the window is positioned off all monitor bounds</param>
public sealed record VSCodeWindow(
    nint Handle,
    string Title,
    IReadOnlyList<string> Segments,
    string Remote,
    string RemoteHost,
    bool IsVisible,
    bool IsMinimized,
    bool IsCloaked,
    bool IsOffMonitor)
{
    /// <summary>
    /// Whether this window is a "ghost" - not visible to user interaction.
    /// A ghost is not cloaked, and is either not visible or off-monitor.
    /// </summary>
    public bool IsGhost => !IsCloaked && (!IsVisible || IsOffMonitor);

    /// <summary>
    /// Gets a display-friendly name for this window
    /// </summary>
    public string DisplayName
    {
        // Computed on every read from the current Segments and Title, so it always matches them
        // and nothing is cached.
        get
        {
            // The last segment wins even when it is an empty string, because only the list's
            // length is tested; the title is used only when there are no segments. For example,
            // segments ["project", "file.cs"] display as "file.cs".
            if (Segments.Count > 0)
            {
                // Return last segment (typically the file name or folder name)
                return Segments[^1];
            }
            // With no segments the raw title, suffixes included, is shown as is.
            return Title;
        }
    }
}
