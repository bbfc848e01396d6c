using System.Globalization;

namespace VSCodeSuperLauncher.Services;

public static class SearchMatch
{
    /// <summary>
    /// The first match of the query in the text, ignoring case, by the current culture's rules;
    /// the length is that of the matched text, which can differ from the query's. Start is -1
    /// when the query is empty or not found.
    /// </summary>
    public static (int Start, int Length) Find(string text, string query)
    {
        if (query.Length == 0) return (-1, 0);
        var start = CultureInfo.CurrentCulture.CompareInfo.IndexOf(text, query, CompareOptions.IgnoreCase, out var length);
        return (start, length);
    }
}
