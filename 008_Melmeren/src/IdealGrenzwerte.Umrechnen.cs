using System.Numerics;

namespace Melmeren;

public readonly partial struct IdealGrenzwerte<T>
{
    public IdealGrenzwerte(IdealGrenzwerte<T> quelle) : this(quelle.Min, quelle.Ideal, quelle.Max) { }

    /// <summary>Alle drei Werte mit <paramref name="faktor"/> multipliziert (z. B. in eine andere Einheit umgerechnet).</summary>
    public static IdealGrenzwerte<float> operator *(IdealGrenzwerte<T> g, float faktor)
        => new(float.CreateChecked(g.Min) * faktor, float.CreateChecked(g.Ideal) * faktor, float.CreateChecked(g.Max) * faktor);
}
