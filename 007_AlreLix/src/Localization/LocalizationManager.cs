/*
 * Looks up translated strings from the embedded Strings resources for one global culture, German
 * by default. Every assignment of that culture raises CultureChanged.
 */
using System;
using System.Globalization;
using System.Resources;

namespace AlreLix.Localization;

public static class LocalizationManager
{
    public static event Action? CultureChanged;

    private static readonly ResourceManager _resourceManager =
        new("AlreLix.Localization.Strings", typeof(LocalizationManager).Assembly);

    private static CultureInfo _currentCulture = CultureInfo.GetCultureInfo("de");

    public static CultureInfo CurrentCulture
    {
        get => _currentCulture;
        set
        {
            _currentCulture = value;
            CultureChanged?.Invoke();
        }
    }

    /// <summary>
    /// If the key is not found for the culture or its fallbacks, the key is returned in brackets:
    /// "Foo" becomes "[Foo]".
    /// </summary>
    public static string Get(string key)
        => _resourceManager.GetString(key, _currentCulture) ?? $"[{key}]";

    /// <summary>
    /// A missing key formats "[key]", which has no placeholders, so the args are ignored.
    /// </summary>
    public static string Get(string key, params object[] args)
        => string.Format(Get(key), args);
}
