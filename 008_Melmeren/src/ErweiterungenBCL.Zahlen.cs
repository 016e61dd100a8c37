using System.Numerics;

namespace Melmeren;

public static partial class ErweiterungenBCL
{
    /// <summary>True when <paramref name="obj"/> is a number (<see cref="IsNumeric(object)"/>); <paramref name="zahl"/> is it as <typeparamref name="T"/>.</summary>
    public static bool IsNumeric<T>(object obj, out T zahl) where T : INumberBase<T>
    {
        zahl = T.Zero;
        if (!IsNumeric(obj)) return false;
        zahl = T.CreateSaturating(Convert.ToDouble(obj is Half h ? (float)h : obj));
        return true;
    }
}

public static partial class ErweiterungenBCL
{
    /// <summary>The largest of the three (<see cref="Zahlen_.Max{T}(T, T, T)"/> as extension).</summary>
    public static T Max<T>(this T a, T b, T c) where T : INumber<T> => Zahlen_.Max(a, b, c);
}

public static partial class ErweiterungenBCL
{
    /// <summary>
    /// <paramref name="wert"/> as <typeparamref name="T"/>: a number of another type converted checked, a text parsed with
    /// <paramref name="provider"/>; no value when it doesn't fit or isn't a number.
    /// </summary>
    public static Microsoft.CodeAnalysis.Optional<T> CreateChecked<T>(object? wert, IFormatProvider? provider) where T : INumberBase<T>
    {
        try
        {
            return wert switch
            {
                T t => t,
                string s => T.TryParse(s, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, provider, out var p) ? p : default(Microsoft.CodeAnalysis.Optional<T>),
                byte v => T.CreateChecked(v),
                sbyte v => T.CreateChecked(v),
                short v => T.CreateChecked(v),
                ushort v => T.CreateChecked(v),
                int v => T.CreateChecked(v),
                uint v => T.CreateChecked(v),
                long v => T.CreateChecked(v),
                ulong v => T.CreateChecked(v),
                float v => T.CreateChecked(v),
                double v => T.CreateChecked(v),
                decimal v => T.CreateChecked(v),
                _ => default(Microsoft.CodeAnalysis.Optional<T>),
            };
        }
        catch (OverflowException)
        {
            return default;
        }
    }
}
