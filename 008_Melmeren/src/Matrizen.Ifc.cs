namespace Melmeren;

public static class Matrix4x4IfcExts
{
    /// <summary>Spalte X, Y, Z (oder 3: Verschiebung) ohne Zeile 3.</summary>
    public static T Spalte<T>(this in Matrix4x4 m, QuaternaryNumSys spalte) where T : IKoord3D<T> => m.Spalte<T>((int)spalte);
}
