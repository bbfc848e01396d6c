namespace VSCodeSuperLauncher.Models;

/// <summary>
/// One project, as stored: Kind is "local", "wsl" or "ssh", and Host names the distribution or
/// remote machine of a non-local project. Order is its display position in its category.
/// </summary>
public class Project
{
    public string Name { get; set; } = string.Empty;
    public string Path { get; set; } = string.Empty;
    public string Notes { get; set; } = string.Empty;
    public string Kind { get; set; } = "local";
    public string Host { get; set; } = string.Empty;
    public int Order { get; set; }
}
