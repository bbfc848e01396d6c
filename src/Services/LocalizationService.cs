using System.Globalization;
using System.Resources;

namespace VSCodeSuperLauncher.Services;

/// <summary>
/// Reads the UI strings from LocalizationService.resx for the current UI culture.
/// </summary>
public static class LocalizationService
{
    private static readonly ResourceManager Strings = new(typeof(LocalizationService));

    /// <summary>
    /// Formats the string under oneKey when count is 1, else the one under manyKey, with the count.
    /// </summary>
    public static string Count(int count, string oneKey, string manyKey)
    {
        var culture = CultureInfo.CurrentUICulture;
        return string.Format(culture, Strings.GetString(count == 1 ? oneKey : manyKey, culture)!, count);
    }
}
