using System.Text.Json.Serialization;
using VSCodeSuperLauncher.Models;

namespace VSCodeSuperLauncher.ViewModels;

public class ProjectViewModel : ViewModelBase
{
    private string _name;
    private string _path;
    private string _notes;
    private string _kind;
    private string _host;

    public ProjectViewModel(Project model)
    {
        _name = model.Name;
        _path = model.Path;
        _notes = model.Notes;
        _kind = model.Kind;
        _host = model.Host;
    }

    public string Name { get => _name; set => SetProperty(ref _name, value); }
    public string Path { get => _path; set => SetProperty(ref _path, value); }
    public string Notes { get => _notes; set => SetProperty(ref _notes, value); }
    public string Kind { get => _kind; set => SetProperty(ref _kind, value); }
    public string Host { get => _host; set => SetProperty(ref _host, value); }

    /// <summary>
    /// The category that owns this project; CategoryViewModel keeps it set.
    /// </summary>
    [JsonIgnore]
    public CategoryViewModel? Parent { get; set; }

    /// <summary>
    /// The Order written is the position in the parent's collection, which is the display order.
    /// </summary>
    public Project ToModel() => new()
    {
        Name = Name,
        Path = Path,
        Notes = Notes,
        Kind = Kind,
        Host = Host,
        Order = Parent?.Projects.IndexOf(this) ?? 0,
    };
}
