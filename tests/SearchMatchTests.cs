using VSCodeSuperLauncher.Services;
using Xunit;

namespace VSCodeSuperLauncher.Tests;

public class SearchMatchTests
{
    [Fact]
    public void Finds_the_first_match_ignoring_case()
    {
        Assert.Equal((6, 4), SearchMatch.Find("Super Launcher launch", "LAUN"));
        // A decomposed é matches the composed one, so the matched run is longer than the query.
        Assert.Equal((5, 5), SearchMatch.Find("Open Cafe\u0301 now", "CAFÉ"));
    }

    [Fact]
    public void No_match_and_an_empty_query_give_minus_one()
    {
        Assert.Equal(-1, SearchMatch.Find("launcher", "code").Start);
        Assert.Equal(-1, SearchMatch.Find("launcher", "").Start);
    }
}
