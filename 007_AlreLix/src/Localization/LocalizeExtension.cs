/*
 * Lets XAML insert a localized string by key. An optional format string can wrap it, with the text
 * filling {0}.
 */
using Avalonia.Markup.Xaml;
using System;

namespace AlreLix.Localization;

public class LocalizeExtension : MarkupExtension
{
    public string Key { get; set; } = "";
    public string? StringFormat { get; set; }

    public LocalizeExtension() { }
    public LocalizeExtension(string key) => Key = key;

    public override object ProvideValue(
        IServiceProvider serviceProvider)
    {
        // The text is looked up once, when the markup is evaluated.
        var value = LocalizationManager.Get(Key);
        return string.IsNullOrEmpty(StringFormat) ? value : string.Format(StringFormat, value);
    }

}
