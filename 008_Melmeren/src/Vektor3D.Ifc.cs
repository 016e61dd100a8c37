namespace Melmeren;

public readonly partial struct Vektor3D
{
    /// <summary>Einheitsvektor der Achse mit dem Index (0 = X, 1 = Y, sonst Z), wie ihn <see cref="Koord_Systeme.Achsenindexe"/> liefert.</summary>
    public static Vektor3D Cartesian(TernaryNumSys achsenindex) => Cartesian((Raumachse)(byte)achsenindex);
}
