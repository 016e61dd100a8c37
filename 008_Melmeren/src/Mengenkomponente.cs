using System.Numerics;

namespace Melmeren;

/// <summary>
/// Eine Menge aus gleichen Teilen: <see cref="Einzel"/> (z. B. Zeichen oder Länge je Teil) mal <see cref="Anzahl"/>.
/// </summary>
public readonly record struct Mengenkomponente<TEinzel, TAnzahl>(TEinzel Einzel, Anzahl<TAnzahl> Anzahl)
    where TAnzahl : IBinaryInteger<TAnzahl>;
