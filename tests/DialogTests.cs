using VSCodeSuperLauncher.Models;
using VSCodeSuperLauncher.Services;
using VSCodeSuperLauncher.ViewModels;
using Xunit;

// The WSL tests change the process's PATH, which every test that starts wsl.exe reads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VSCodeSuperLauncher.Tests;

public class ConfirmDialogTests
{
    [Fact]
    public void Confirm_hides_then_runs_only_the_latest_callback()
    {
        var vm = new ConfirmDialogViewModel();
        var ran = new List<string>();
        vm.Show("first?", () => ran.Add("first"));
        // The second Show replaces the first callback, and this one records whether the dialog was
        // still visible when it ran.
        vm.Show("second?", () => ran.Add(vm.IsVisible ? "second, visible" : "second"));

        vm.ConfirmCommand.Execute(null);

        Assert.Equal(["second"], ran);
    }

    [Fact]
    public void Cancel_hides_without_running_the_callback()
    {
        var vm = new ConfirmDialogViewModel();
        var ran = false;
        vm.Show("sure?", () => ran = true);

        vm.CancelCommand.Execute(null);

        Assert.False(vm.IsVisible);
        Assert.False(ran);
    }
}

public class EditProjectDialogTests
{
    /// <summary>
    /// Four levels above the test output directory. It goes first on PATH so the wsl.exe in this
    /// folder is found before any other.
    /// </summary>
    private static readonly string Stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));
    private int _saves;
    private readonly EditProjectDialogViewModel _dialog;

    public EditProjectDialogTests()
    {
        var path = Environment.GetEnvironmentVariable("PATH") ?? "";
        // A new instance runs this constructor for every test, so the check keeps PATH from
        // gaining one more copy each time.
        if (!path.StartsWith(Stubs)) Environment.SetEnvironmentVariable("PATH", Stubs + ":" + path);
        // Show should list exactly these distros, in this order.
        Environment.SetEnvironmentVariable("WSL_DISTROS", "Ubuntu Debian");
        _dialog = new EditProjectDialogViewModel(() => _saves++);
    }

    private static ProjectViewModel Project(string kind = "wsl", string host = "Ubuntu") =>
        new(new Project { Name = "api", Path = "/src/api", Notes = "n", Kind = kind, Host = host });

    [Fact]
    public void Show_loads_the_project_and_the_installed_distros()
    {
        _dialog.Show(Project());

        Assert.True(_dialog.IsVisible);
        Assert.Equal(("api", "/src/api", "wsl", "Ubuntu"), (_dialog.Name, _dialog.Path, _dialog.Kind, _dialog.Host));
        Assert.True(_dialog.IsWsl);
        Assert.Equal(["Ubuntu", "Debian"], _dialog.AvailableWslDistros);
    }

    [Fact]
    public void A_valid_save_writes_trimmed_values_and_calls_back_once()
    {
        var project = Project();
        _dialog.Show(project);
        _dialog.Name = " web ";
        _dialog.Path = " /src/web ";
        _dialog.Host = " Debian ";

        _dialog.SaveCommand.Execute(null);

        Assert.Equal(("web", "/src/web", "Debian"), (project.Name, project.Path, project.Host));
        Assert.False(_dialog.IsVisible);
        Assert.Equal(1, _saves);
    }

    [Fact]
    public void Blank_fields_are_marked_and_nothing_is_saved()
    {
        var project = Project();
        _dialog.Show(project);
        // A single space counts as blank. Switching to ssh clears path and host, so all three
        // fields end up invalid.
        _dialog.Name = " ";
        _dialog.Kind = "ssh";

        _dialog.SaveCommand.Execute(null);

        Assert.True(_dialog.NameInvalid && _dialog.PathInvalid && _dialog.HostInvalid);
        Assert.Equal(("api", "wsl"), (project.Name, project.Kind));
        Assert.True(_dialog.IsVisible);
        Assert.Equal(0, _saves);

        // Editing a field clears its mark straight away, without another save.
        _dialog.Name = "api";
        Assert.False(_dialog.NameInvalid);
    }

    [Fact]
    public void A_local_project_saves_an_empty_host()
    {
        // For a local project the leftover host is neither validated nor kept.
        var project = Project(kind: "local", host: "left over");
        _dialog.Show(project);

        _dialog.SaveCommand.Execute(null);

        Assert.Equal(("local", ""), (project.Kind, project.Host));
        Assert.False(_dialog.HostInvalid);
    }

    [Fact]
    public void Changing_the_kind_clears_path_and_host()
    {
        _dialog.Show(Project());
        // Setting the kind it already has is no change, so the path stays.
        _dialog.Kind = "wsl";
        Assert.Equal("/src/api", _dialog.Path);

        _dialog.Kind = "ssh";

        Assert.Equal(("", ""), (_dialog.Path, _dialog.Host));
        Assert.True(_dialog.IsSsh);
    }

    [Fact]
    public void Save_without_show_does_nothing()
    {
        // With no project shown, Save neither validates nor calls back.
        _dialog.Name = "api";

        _dialog.SaveCommand.Execute(null);

        Assert.Equal(0, _saves);
        Assert.False(_dialog.NameInvalid);
    }

    [Fact]
    public void Without_wsl_exe_the_distro_list_is_empty()
    {
        var path = Environment.GetEnvironmentVariable("PATH");
        // PATH is replaced here, not prefixed. The finally block restores it so later tests still
        // find the stubs folder.
        Environment.SetEnvironmentVariable("PATH", Path.Combine(Stubs, "none"));
        try
        {
            Assert.Empty(WslService.GetInstalledDistros());
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}
