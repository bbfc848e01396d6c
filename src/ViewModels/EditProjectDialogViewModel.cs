/*
 * Edits one project through a buffer of private fields. Show copies the project's name, path,
 * notes, kind and host into the buffer, raises change notices for them, refills the WSL distro
 * list and opens the dialog. Edits stay in the buffer until the save command validates them. Only
 * then are trimmed values written back to the project and the constructor's callback run. Changing
 * the kind clears path and host, and typing a non-blank name, path or host clears that field's
 * invalid flag.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using VSCodeSuperLauncher.Services;

namespace VSCodeSuperLauncher.ViewModels;

public class EditProjectDialogViewModel : ViewModelBase
{
    private bool _isVisible;
    private string _name = string.Empty;
    private string _path = string.Empty;
    private string _notes = string.Empty;
    private bool _nameInvalid;
    private bool _pathInvalid;
    private string _kind = "local";
    private string _host = string.Empty;
    private bool _hostInvalid;
    private ProjectViewModel? _target;
    /// <summary>
    /// Runs only after a successful save, once the target project has already been updated.
    /// </summary>
    private readonly Action _onSave;

    public bool IsVisible
    {
        get => _isVisible;
        set => SetProperty(ref _isVisible, value);
    }

    public string Name
    {
        get => _name;
        // Only a non-blank value clears the flag; blanking the field never sets it, so errors
        // appear only when save is pressed.
        set { if (SetProperty(ref _name, value) && !string.IsNullOrWhiteSpace(value)) NameInvalid = false; }
    }

    public string Path
    {
        get => _path;
        set { if (SetProperty(ref _path, value) && !string.IsNullOrWhiteSpace(value)) PathInvalid = false; }
    }

    public string Notes
    {
        get => _notes;
        set => SetProperty(ref _notes, value);
    }

    public bool NameInvalid { get => _nameInvalid; set => SetProperty(ref _nameInvalid, value); }
    public bool PathInvalid { get => _pathInvalid; set => SetProperty(ref _pathInvalid, value); }
    public bool HostInvalid { get => _hostInvalid; set => SetProperty(ref _hostInvalid, value); }

    public string Kind
    {
        get => _kind;
        set
        {
            if (SetProperty(ref _kind, value))
            {
                OnPropertyChanged(nameof(IsLocal));
                OnPropertyChanged(nameof(IsWsl));
                OnPropertyChanged(nameof(IsSsh));
                // Path meaning flips with the kind — never carry a stale one.
                _path = string.Empty;
                _host = string.Empty;
                // Raised by hand because the fields were written directly, so the setters' flag
                // clearing does not run.
                OnPropertyChanged(nameof(Path));
                OnPropertyChanged(nameof(Host));
            }
        }
    }

    public string Host
    {
        get => _host;
        set { if (SetProperty(ref _host, value) && !string.IsNullOrWhiteSpace(value)) HostInvalid = false; }
    }

    /// <summary>
    /// Kind is compared as a plain string, so any other value matches none of these flags and
    /// counts as non-local when the host is checked.
    /// </summary>
    public bool IsLocal => _kind == "local";
    public bool IsWsl => _kind == "wsl";
    public bool IsSsh => _kind == "ssh";

    public ObservableCollection<string> AvailableWslDistros { get; } = [];

    public ICommand SaveCommand { get; }
    public ICommand CancelCommand { get; }

    public EditProjectDialogViewModel(Action onSave)
    {
        _onSave = onSave;

        SaveCommand = new RelayCommand(_ => OnSave());
        CancelCommand = new RelayCommand(_ => IsVisible = false);
    }

    public void Show(ProjectViewModel project)
    {
        _target = project;
        // Fields are written directly rather than through the properties, so the Kind setter
        // cannot wipe the path and host just loaded.
        _name = project.Name;
        _path = project.Path;
        _notes = project.Notes;
        _kind = project.Kind;
        _host = project.Host;
        NameInvalid = false;
        PathInvalid = false;
        HostInvalid = false;
        OnPropertyChanged(nameof(Name));
        OnPropertyChanged(nameof(Path));
        OnPropertyChanged(nameof(Notes));
        OnPropertyChanged(nameof(Kind));
        OnPropertyChanged(nameof(Host));
        OnPropertyChanged(nameof(IsLocal));
        OnPropertyChanged(nameof(IsWsl));
        OnPropertyChanged(nameof(IsSsh));
        // The distros are fetched again on each Show, so the list matches what is installed when
        // the dialog opens.
        AvailableWslDistros.Clear();
        foreach (var d in WslService.GetInstalledDistros())
            AvailableWslDistros.Add(d);
        IsVisible = true;
    }

    private void OnSave()
    {
        // With no project shown yet, save does nothing and the dialog stays as it is.
        if (_target == null) return;
        // Recompute per-field (a single invalid flag would dead-end when name
        // and path are BOTH blank).
        NameInvalid = string.IsNullOrWhiteSpace(Name);
        PathInvalid = string.IsNullOrWhiteSpace(Path);
        // The host is required only for non-local kinds. For example, kind ssh with a blank host
        // sets HostInvalid and blocks the save even when name and path are filled.
        HostInvalid = !IsLocal && string.IsNullOrWhiteSpace(_host);
        if (NameInvalid || PathInvalid || HostInvalid) return;
        _target.Name = Name.Trim();
        _target.Path = Path.Trim();
        _target.Notes = Notes.Trim();
        _target.Kind = _kind;
        // A local project always gets an empty host, whatever the buffer holds.
        _target.Host = IsLocal ? string.Empty : Host.Trim();
        IsVisible = false;
        _onSave();
    }
}
