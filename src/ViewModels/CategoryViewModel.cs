using System.Collections.ObjectModel;
using System.Text.Json.Serialization;
using VSCodeSuperLauncher.Models;
using VSCodeSuperLauncher.Services;

namespace VSCodeSuperLauncher.ViewModels;

/// <summary>
/// View model for one category, owning its project view models and keeping each one's Parent
/// pointed back at it.
/// </summary>
public class CategoryViewModel : ViewModelBase
{
    private string _name = string.Empty;

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public ObservableCollection<ProjectViewModel> Projects { get; } = [];

    [JsonIgnore]
    public int ProjectCount => Projects.Count;

    // Derived, locale-aware plural label for the project count.
    [JsonIgnore]
    public string ProjectCountLabel => LocalizationService.Count(ProjectCount, "str_Project_One", "str_Project_Many");

    /// <summary>
    /// Raises only the label, so callers can refresh the plural text when the locale changes while
    /// the count stays the same.
    /// </summary>
    public void RefreshLabels() => OnPropertyChanged(nameof(ProjectCountLabel));

    public CategoryViewModel(Category model)
    {
        _name = model.Name;
        // Projects are loaded in ascending Order, so the position in this collection becomes the
        // display order.
        foreach (var project in model.Projects.OrderBy(p => p.Order))
            Projects.Add(new ProjectViewModel(project) { Parent = this });
        // Attached after the initial load, so the constructor's own adds neither fire it nor raise
        // count changes.
        Projects.CollectionChanged += (_, e) =>
        {
            // A project moved to another category may already have a new Parent by the time this
            // fires; clearing it blindly would orphan it.
            if (e.OldItems != null)
                foreach (ProjectViewModel vm in e.OldItems)
                {
                    // Only detach if this category still owns it.
                    if (ReferenceEquals(vm.Parent, this))
                        vm.Parent = null;
                }
            // Set after the old items are let go, so a project moved within this collection, which
            // stands in both lists, keeps this category as its Parent.
            if (e.NewItems != null)
                foreach (ProjectViewModel vm in e.NewItems)
                    vm.Parent = this;
            OnPropertyChanged(nameof(ProjectCount));
            OnPropertyChanged(nameof(ProjectCountLabel));
        };
    }

    public Category ToModel()
    {
        return new Category
        {
            Name = Name,
            Projects = [.. Projects.Select(p => p.ToModel())],
        };
    }
}
