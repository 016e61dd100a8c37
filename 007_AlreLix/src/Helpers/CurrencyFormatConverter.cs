/*
 * Avalonia binding converter that shows numbers as amounts with the currently selected currency
 * symbol appended and parses such text back into a decimal.
 */
using System.Globalization;
using Avalonia.Data.Converters;
using AlreLix.Localization;

namespace AlreLix.Helpers
{
    public class CurrencyFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return string.Empty;

            var c = culture ?? CultureInfo.CurrentCulture;

            // Formattable values get two decimals and group separators in the binding culture, so
            // 1234.5 in en-US becomes 1,234.50. Other values fall back to ToString.
            var number = value is IFormattable f
                ? f.ToString("N2", c)
                : value.ToString();

            var symbol = CurrencyManager.Symbol ?? string.Empty;

            return number + symbol; // z.B. "1,234.00€"
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string s)
            {
                // Entferne Währung und Leerzeichen
                var cleaned = s.Replace(CurrencyManager.Symbol ?? string.Empty, "").Trim();

                // NumberStyles.Any also accepts signs, group separators and the culture's currency
                // symbol. Text that still fails to parse ends up at the unset return below.
                if (decimal.TryParse(cleaned, NumberStyles.Any, culture ?? CultureInfo.CurrentCulture, out var result))
                    return result;
            }

            // Bei inkompatiblem Wert → Binding-Fehler vermeiden
            return Avalonia.Data.BindingNotification.UnsetValue;
        }
    }
}
