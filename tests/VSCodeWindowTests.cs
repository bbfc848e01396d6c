using VSCodeSuperLauncher.Services;
using Xunit;

namespace VSCodeSuperLauncher.Tests;

public class VSCodeWindowTests
{
    private static VSCodeWindow Window(bool visible = true, bool cloaked = false, bool offMonitor = false,
                                       params string[] segments) =>
        new(1, "project - Visual Studio Code", segments, "", "", visible, false, cloaked, offMonitor);

    [Fact]
    public void Ghosts_are_uncloaked_windows_that_are_hidden_or_off_monitor()
    {
        Assert.True(Window(visible: false).IsGhost);
        Assert.True(Window(offMonitor: true).IsGhost);
        Assert.False(Window().IsGhost);
        // Cloaking outweighs both hidden and off-monitor: a cloaked window is never a ghost.
        Assert.False(Window(visible: false, cloaked: true, offMonitor: true).IsGhost);
    }

    [Fact]
    public void DisplayName_is_the_last_segment_else_the_title()
    {
        Assert.Equal("file.cs", Window(segments: ["project", "file.cs"]).DisplayName);
        // With no segments, the full window title is used.
        Assert.Equal("project - Visual Studio Code", Window().DisplayName);
    }
}
