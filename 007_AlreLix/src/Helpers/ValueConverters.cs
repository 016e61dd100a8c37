/*
 * Avalonia binding converters that turn a bound view-model value into what the view shows: a
 * horizontal offset, a flag, a brush, a header or a display text. All of them are one-way, because
 * each ConvertBack throws NotSupportedException, so a binding that uses one must not write back to
 * its source.
 */
using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;
using AlreLix.Classes;

namespace AlreLix.Helpers;

/// <summary>Open side menu: the main menu's content moves left by this many pixels.</summary>
public class BoolToShiftConverter : IValueConverter
{
    /// <summary>
    /// Only a boxed true shifts the content; false, null or any other value gives 0, and both
    /// results are boxed doubles.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is true ? -150d : 0d;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

public class ObjectNotNullToBoolConverter : IValueConverter
{
    /// <summary>
    /// True as soon as the binding yields any object, for example a selected item; null gives
    /// false.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) => value != null;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>A saving in percent painted as EfficiencyHelper rates it: green, goldenrod or red.</summary>
public class EfficiencyToBrushConverter : IValueConverter
{
    /// <summary>
    /// Null counts as 0 percent. Strings are parsed with the invariant culture, so "12.5" means
    /// 12.5 under any UI culture, and a non-numeric string throws FormatException. Any level other
    /// than High or Medium is painted red.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => EfficiencyHelper.GetLevel(System.Convert.ToDouble(value ?? 0d, CultureInfo.InvariantCulture)) switch
        {
            EfficiencyLevel.High => Brushes.Green,
            EfficiencyLevel.Medium => Brushes.Goldenrod,
            _ => Brushes.Red,
        };

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>False for the summary's total row, which has nothing to switch on or off.</summary>
public class IsNotTotalRowConverter : IValueConverter
{
    /// <summary>
    /// Any other value, including null, gives true.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is not CostSummaryRowKey.Gesamt;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

public class CostUnitToDisplayConverter : IValueConverter
{
    /// <summary>
    /// A value that is not a CostUnit passes through unchanged, so null stays null.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is CostUnit unit ? unit.ToDisplay() : value;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

public class ReinforcementSystemToDisplayConverter : IValueConverter
{
    /// <summary>
    /// A value that is not a ReinforcementSystem is returned as it is.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is ReinforcementSystem system ? system.ToDisplay() : value;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}

/// <summary>Header of the diameter column: "Ø [mm]" for metric sets, "#" (rebar number) for imperial ones.</summary>
public class IsImperialToHeaderConverter : IValueConverter
{
    /// <summary>
    /// False, null or any value other than true gives the metric header.
    /// </summary>
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        => value is true ? "#" : "Ø [mm]";

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        => throw new NotSupportedException();
}
