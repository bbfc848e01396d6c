using VSCodeSuperLauncher.Models;
using VSCodeSuperLauncher.ViewModels;
using Xunit;

namespace VSCodeSuperLauncher.Tests;

public class CategoryViewModelTests
{
    /// <summary>
    /// Each name's position becomes its Order, so projects start out in the order they are passed.
    /// </summary>
    private static CategoryViewModel Category(params string[] names) => new(new Category
    {
        Name = "Work",
        Projects = [.. names.Select((n, i) => new Project { Name = n, Order = i })],
    });

    [Fact]
    public void Projects_load_in_ascending_order_with_their_parent_set()
    {
        // The list is deliberately out of Order, so the result comes from sorting, not from list
        // position.
        var vm = new CategoryViewModel(new Category
        {
            Projects = [new Project { Name = "c", Order = 2 }, new Project { Name = "a", Order = 0 }, new Project { Name = "b", Order = 1 }],
        });

        Assert.Equal(["a", "b", "c"], vm.Projects.Select(p => p.Name));
        Assert.All(vm.Projects, p => Assert.Same(vm, p.Parent));
    }

    [Fact]
    public void A_moved_project_keeps_its_new_parent_and_a_removed_one_loses_it()
    {
        var from = Category("moved", "removed");
        var to = Category();
        var moved = from.Projects[0];
        var removed = from.Projects[1];

        // The add comes before the removal, so removing from the old category must not clear the
        // new parent.
        to.Projects.Add(moved);
        from.Projects.Remove(moved);
        from.Projects.Remove(removed);

        Assert.Same(to, moved.Parent);
        Assert.Null(removed.Parent);
    }

    [Fact]
    public void The_count_label_is_pluralised_and_follows_adds()
    {
        var vm = Category("a");
        var raised = new List<string?>();
        vm.PropertyChanged += (_, e) => raised.Add(e.PropertyName);
        Assert.Equal("1 project", vm.ProjectCountLabel);

        // The label is computed, so adding to the collection must itself raise a change for it.
        vm.Projects.Add(new ProjectViewModel(new Project { Name = "b" }));

        Assert.Equal("2 projects", vm.ProjectCountLabel);
        Assert.Contains(nameof(CategoryViewModel.ProjectCountLabel), raised);
    }

    [Fact]
    public void A_move_keeps_the_parent_and_ToModel_writes_the_collection_order()
    {
        var vm = Category("a", "b", "c");
        // Moving a,b,c from 0 to 2 gives b,c,a, and ToModel renumbers Order by position as 0,1,2.
        vm.Projects.Move(0, 2);

        var model = vm.ToModel();

        Assert.All(vm.Projects, p => Assert.Same(vm, p.Parent));
        Assert.Equal("Work", model.Name);
        Assert.Equal([("b", 0), ("c", 1), ("a", 2)], model.Projects.Select(p => (p.Name, p.Order)));
    }
}
