namespace VSCodeSuperLauncher.Models;

/// <summary>
/// A named group of projects, as stored.
/// </summary>
public class Category
{
    public string Name { get; set; } = string.Empty;
    public List<Project> Projects { get; set; } = [];
}
