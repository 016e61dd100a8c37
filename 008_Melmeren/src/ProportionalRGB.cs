/*
 * Converts a System.Drawing.Color into three channel fractions between 0 and 1 in a generic
 * floating type, and renders them as comma-separated text.
 */
namespace Melmeren;

public readonly record struct ProportionalRGB<T> where T : System.Numerics.IFloatingPoint<T>, System.Numerics.IMinMaxValue<T>
{
    public readonly VorzeichensintervallStelle<T> R;

    public readonly VorzeichensintervallStelle<T> G;

    public readonly VorzeichensintervallStelle<T> B;

    /// <summary>Each channel as its share of 255, e.g. 51 gives 0.2.</summary>
    public ProportionalRGB(System.Drawing.Color farbe)
    {
        T max = T.CreateChecked(255);
        // Channel bytes range 0 to 255, so each quotient lies between 0 and 1; for example, 255
        // gives 1.
        R = (VorzeichensintervallStelle<T>)(T.CreateChecked(farbe.R) / max);
        G = (VorzeichensintervallStelle<T>)(T.CreateChecked(farbe.G) / max);
        B = (VorzeichensintervallStelle<T>)(T.CreateChecked(farbe.B) / max);
    }

    /// <summary>
    /// Joins the plain Wert of each channel in R, G, B order.
    /// </summary>
    public override string ToString() => Itemsgruppen.ToChSV<T, T, T>((R.Wert, G.Wert, B.Wert), ',');

    public string ToStringEN() => Itemsgruppen.ToDSV_EN<T>((R.Wert, G.Wert, B.Wert), new char[] { ',' });
}
