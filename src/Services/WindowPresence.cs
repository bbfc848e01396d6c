namespace VSCodeSuperLauncher.Services;

/// <summary>
/// A project's window state: none open, open, or open as a ghost (see VSCodeWindow.IsGhost).
/// </summary>
public enum WindowPresence
{
    Closed,
    Open,
    Ghost,
}
