using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VSCodeSuperLauncher.Services;

namespace VSCodeSuperLauncher.Views;

/// <summary>
/// Attached property that renders text with the first match of a query
/// highlighted.
///
/// Compose() builds the TextBlock's Inlines: plain `Run`s for the parts
/// around the match and a `Run` coloured with the SearchMatch resource
/// for the matched part.
/// </summary>
public static class Highlight
{
    public static string GetText(DependencyObject d) => (string)d.GetValue(TextProperty);
    public static void   SetText(DependencyObject d, string value) => d.SetValue(TextProperty, value);

    public static string GetQuery(DependencyObject d) => (string)d.GetValue(QueryProperty);
    public static void   SetQuery(DependencyObject d, string value) => d.SetValue(QueryProperty, value);

    public static readonly DependencyProperty TextProperty =
        DependencyProperty.RegisterAttached("Text", typeof(string), typeof(Highlight),
            new PropertyMetadata(string.Empty, (d, _) => Compose(d)));

    public static readonly DependencyProperty QueryProperty =
        DependencyProperty.RegisterAttached("Query", typeof(string), typeof(Highlight),
            new PropertyMetadata(string.Empty, (d, _) => Compose(d)));

    /// <summary>
    /// Any change to Text or Query rebuilds the inlines from scratch; non-TextBlock targets are
    /// ignored.
    /// </summary>
    private static void Compose(DependencyObject d)
    {
        if (d is not TextBlock tb) return;
        var text = GetText(tb) ?? string.Empty;
        // A negative start from SearchMatch.Find means no match, and the text is shown unstyled.
        var (start, length) = SearchMatch.Find(text, GetQuery(tb) ?? string.Empty);

        tb.Inlines.Clear();
        if (start < 0)
        {
            tb.Inlines.Add(new Run(text));
            return;
        }
        // Empty leading and trailing runs are skipped, so a match at either edge produces only two
        // inlines.
        if (start > 0)
            tb.Inlines.Add(new Run(text[..start]));
        var hit = new Run(text.Substring(start, length));
        // A resource reference, so a theme change recolours the match without recomposing.
        hit.SetResourceReference(TextElement.ForegroundProperty, "SearchMatch");
        tb.Inlines.Add(hit);
        if (start + length < text.Length)
            tb.Inlines.Add(new Run(text[(start + length)..]));
    }
}
