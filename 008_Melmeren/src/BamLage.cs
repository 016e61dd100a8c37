namespace Melmeren;

/// <summary>
/// Regeln der vier Bewehrungslagen: 1 = X oben, 2 = Y oben, 3 = X unten, 4 = Y unten (Wand: oben = innen, unten = außen).
/// X-Lagen (Xsi) und Y-Lagen (Eta) sind Querrichtungszwillinge auf derselben Seite, X oben und X unten Richtungszwillinge.
/// Einbaureihenfolge: 1 = unten ganz außen, 2 = unten innen, 3 = oben innen, 4 = oben ganz außen.
/// </summary>
public static partial class BamLage
{
    public const int Lagenanzahl = 4;

    /// <summary>Lagen 0 (keine) bis 4, passend zu <see cref="Lagencontainer{T}"/>.</summary>
    public static IList<Lage2CharsEN> Lagen2CharsEN { get; } = [Lage2CharsEN.KEINE, Lage2CharsEN.XO, Lage2CharsEN.YO, Lage2CharsEN.XU, Lage2CharsEN.YU];

    private static readonly string[] Kuerzel2CharsEN = ["", "TX", "TY", "BX", "BY"];
    private static readonly string[] OrdnernamenDeGr = ["", "OXSI", "OETA", "UXSI", "UETA"];

    #region Lagennummer
    public static bool IsEinzellage(int iLage) => iLage >= 1 && iLage <= Lagenanzahl;
    public static bool IsEinzellage(LageDE lage) => IsEinzellage((int)lage);
    public static bool IsKeineOrAlle(int iLage) => !IsEinzellage(iLage);
    public static bool IsKeineOrAlle(this LageDE lage) => IsKeineOrAlle((int)lage);
    public static bool IsKeineOrAlle(this Lage2CharsEN lage) => IsKeineOrAlle((int)lage);

    /// <summary>Y-Lagen (Stäbe in Eta-Richtung): 2 und 4.</summary>
    public static bool IsETA(int iLage) => iLage == 2 || iLage == 4;
    public static bool IsETA(this LageDE lage) => IsETA((int)lage);
    public static bool IsETA(this Lage2CharsEN lage) => IsETA((int)lage);
    /// <summary>X-Lagen (Stäbe in Xsi-Richtung): 1 und 3.</summary>
    public static bool IsXSI(int iLage) => iLage == 1 || iLage == 3;
    public static bool IsXSI(this LageDE lage) => IsXSI((int)lage);
    public static bool IsXSI(this Lage2CharsEN lage) => IsXSI((int)lage);
    public static bool IsOben(int iLage) => iLage == 1 || iLage == 2;
    public static bool IsOben(this LageDE lage) => IsOben((int)lage);
    public static bool IsOben(this Lage2CharsEN lage) => IsOben((int)lage);
    public static bool IsUnten(int iLage) => iLage == 3 || iLage == 4;
    public static bool IsUnten(this LageDE lage) => IsUnten((int)lage);
    public static bool IsUnten(this Lage2CharsEN lage) => IsUnten((int)lage);

    /// <summary>Lage der anderen Richtung auf derselben Seite (1 ↔ 2, 3 ↔ 4); keine oder alle bleiben.</summary>
    public static int QuerRichtung(int iLage) => IsEinzellage(iLage) ? (IsXSI(iLage) ? iLage + 1 : iLage - 1) : iLage;
    public static LageDE QuerRichtung(this LageDE lage) => (LageDE)QuerRichtung((int)lage);
    public static Lage2CharsEN QuerRichtung(this Lage2CharsEN lage) => (Lage2CharsEN)QuerRichtung((int)lage);
    /// <summary>Lage derselben Richtung auf der Gegenseite (1 ↔ 3, 2 ↔ 4); keine oder alle bleiben.</summary>
    public static int RichtungZwilling(int iLage) => IsEinzellage(iLage) ? (IsOben(iLage) ? iLage + 2 : iLage - 2) : iLage;
    public static LageDE RichtungZwilling(this LageDE lage) => (LageDE)RichtungZwilling((int)lage);
    public static Lage2CharsEN RichtungZwilling(this Lage2CharsEN lage) => (Lage2CharsEN)RichtungZwilling((int)lage);

    public static Hauptrichtung Richtung(int iLage) => IsETA(iLage) ? Hauptrichtung.ETA : Hauptrichtung.XSI;
    public static Hauptrichtung Richtung(this LageDE lage) => Richtung((int)lage);
    public static Hauptrichtung Richtung(this Lage2CharsEN lage) => Richtung((int)lage);
    /// <summary>Liest die mit <see cref="ToStr(Hauptrichtung)"/> geschriebene Richtung ("X" bzw. "Y").</summary>
    public static Hauptrichtung Richtung(string richtungTxt, out bool erkannt)
    {
        var t = richtungTxt.AsSpan().Trim();
        erkannt = t.Length == 1 && (t[0] is 'X' or 'x' or 'Y' or 'y');
        return erkannt && (t[0] is 'Y' or 'y') ? Hauptrichtung.ETA : Hauptrichtung.XSI;
    }
    /// <summary>Winkel der Stabrichtung der Lage im Grad: X-Lagen 0, Y-Lagen 90.</summary>
    public static float Hauptrichtungswinkel(int iLage) => IsETA(iLage) ? 90f : 0f;

    public static Lagenseite Seite(int iLage) => IsOben(iLage) ? Lagenseite.O : IsUnten(iLage) ? Lagenseite.U : Lagenseite.Keine;
    public static Lagenseite Seite(this LageDE lage) => Seite((int)lage);
    public static Lagenseite Seite(this Lage2CharsEN lage) => Seite((int)lage);
    public static Lagenseite Seite(char seitenbezDE) => char.ToUpperInvariant(seitenbezDE) switch { 'O' => Lagenseite.O, 'U' => Lagenseite.U, _ => Lagenseite.Keine };
    public static char ToChar(Lagenseite seite) => seite switch { Lagenseite.O => 'O', Lagenseite.U => 'U', _ => ' ' };
    public static string ToStr(this Lagenseite seite) => seite == Lagenseite.Keine ? "" : ToChar(seite).ToString();
    public static char GegenseiteVon(char seitenbezDE) => ToChar(Seite(seitenbezDE) switch { Lagenseite.O => Lagenseite.U, Lagenseite.U => Lagenseite.O, _ => Lagenseite.Keine });

    /// <summary>Lage aus Plattenseite und Stabrichtung.</summary>
    public static LageDE LageDEU(Lagenseite seite, Hauptrichtung richtung)
    {
        if (seite == Lagenseite.Keine || richtung > Hauptrichtung.ETA) return LageDE.Keine;
        return (LageDE)((seite == Lagenseite.O ? 1 : 3) + (richtung == Hauptrichtung.ETA ? 1 : 0));
    }

    /// <summary>Ganz außen liegt voreingestellt die X-Lage einer Seite.</summary>
    public static bool DefaultGanzaussen(int iLage) => IsXSI(iLage);
    /// <summary>Ob auf der Seite die X-Lage voreingestellt ganz außen liegt.</summary>
    public static bool DefaultGanzaussen(Lagenseite seite) => seite != Lagenseite.Keine;

    /// <summary>
    /// Kleinste Einbaunummer der Plattenseite jeder Lage: oben 3, unten 1. <paramref name="jeLage"/>: je Lage 1 bis 4 (Index 0 bis 3),
    /// sonst je Wert von <typeparamref name="T"/> (Index 0 = keine Seite).
    /// </summary>
    public static int[] MindestLagennummerVon<T>(bool jeLage) where T : struct, Enum
        => jeLage ? [3, 3, 1, 1] : [0, 3, 1];
    #endregion

    #region Bezeichnungen
    public static string ToStr(this Lage2CharsEN lage) => IsEinzellage((int)lage) ? Kuerzel2CharsEN[(int)lage] : lage == Lage2CharsEN.KEINE ? "" : lage.ToString();
    /// <param name="ersatz">Text für keine Lage (Item1) bzw. für jeden anderen Wert außerhalb der Einzellagen (Item2).</param>
    public static string ToStr(this Lage2CharsEN lage, Microsoft.CodeAnalysis.Optional<(string keine, string sonst)> ersatz)
    {
        if (IsEinzellage((int)lage) || !ersatz.HasValue) return ToStr(lage);
        return lage == Lage2CharsEN.KEINE ? ersatz.Value.keine : ersatz.Value.sonst;
    }
    public static string ToStr(this LageDE lage) => ToStr((Lage2CharsEN)lage);
    public static string ToString(LageDE lage, Zeichenfolge beiKeinerOrAller) => IsKeineOrAlle(lage) ? beiKeinerOrAller.ToString() : ToStr(lage);
    public static string ToStr(Hauptrichtung richtung) => richtung == Hauptrichtung.ETA ? "Y" : "X";

    public static Lage2CharsEN ToLage2CharsEN(this LageDE lage) => IsEinzellage(lage) ? (Lage2CharsEN)lage : Lage2CharsEN.KEINE;
    public static Lage2CharsEN ToLage2CharsEN(int iLage) => IsEinzellage(iLage) ? (Lage2CharsEN)iLage : Lage2CharsEN.KEINE;
    public static LageDE ToLageDE(this Lage2CharsEN lage) => (LageDE)lage;
    /// <summary>Erkennt das Kürzel aus <see cref="ToStr(Lage2CharsEN)"/> (ohne Beachtung der Groß-/Kleinschreibung); sonst keine Lage.</summary>
    public static Lage2CharsEN GetLage2CharsEN(this ReadOnlySpan<char> kuerzel)
    {
        var t = kuerzel.Trim();
        for (int i = 1; i <= Lagenanzahl; i++)
            if (t.Equals(Kuerzel2CharsEN[i], StringComparison.OrdinalIgnoreCase)) return (Lage2CharsEN)i;
        return Lage2CharsEN.KEINE;
    }
    public static Lage2CharsEN GetLage2CharsEN(string kuerzel) => GetLage2CharsEN(kuerzel.AsSpan());

    public static string OrdnernameDeGr(int iLage) => IsEinzellage(iLage) ? OrdnernamenDeGr[iLage] : "";
    public static string OrdnernameDeGr(this LageDE lage) => OrdnernameDeGr((int)lage);
    public static string PxmlOrdnerPfad(string lageOrdnerpfad) => Path.Combine(lageOrdnerpfad, nameof(Maschinendateiformat.PXML));
    public static string TecOrdnerPfad(string lageOrdnerpfad) => Path.Combine(lageOrdnerpfad, nameof(Maschinendateiformat.TEC));

    private static string SeiteTxt(int iLage, bool wand)
        => wand ? (IsOben(iLage) ? BamSprache.Uebersetzung(1760, "Innen") : BamSprache.Uebersetzung(1759, "Außen"))
                : (IsOben(iLage) ? BamSprache.Uebersetzung(25, "Oben") : BamSprache.Uebersetzung(26, "Unten"));
    private static bool IsWand() => BamGlo.Bauteil?.Typ.HasFlag(MelmerenArten.Wall) == true;

    /// <summary>Z. B. "Obere Bewehrung in X-Richtung"; mit <paramref name="mitDoppelpunkt"/> folgt ": ".</summary>
    public static string Seite_Bew_InRichtTxt(int iLage, bool mitDoppelpunkt)
    {
        string txt = (iLage, IsWand()) switch
        {
            (1, false) => BamSprache.Uebersetzung(1136, "Obere Bewehrung in X-Richtung"),
            (3, false) => BamSprache.Uebersetzung(1137, "Untere Bewehrung in X-Richtung"),
            (2, false) => BamSprache.Uebersetzung(1138, "Obere Bewehrung in Y-Richtung"),
            (4, false) => BamSprache.Uebersetzung(1139, "Untere Bewehrung in Y-Richtung"),
            (1 or 2, true) => BamSprache.Uebersetzung(1758, "Innere Bewehrung") + " " + ToStr(Richtung(iLage)),
            (3 or 4, true) => BamSprache.Uebersetzung(1757, "Äußere Bewehrung") + " " + ToStr(Richtung(iLage)),
            _ => "",
        };
        return mitDoppelpunkt ? txt + ": " : txt;
    }
    /// <summary>Z. B. "Oben (TX)"; mit <paramref name="mitDoppelpunkt"/> folgt ": ".</summary>
    public static string Seite_klammerRichtungENklammerTxt(int iLage, bool mitDoppelpunkt)
    {
        if (!IsEinzellage(iLage)) return "";
        var txt = $"{SeiteTxt(iLage, IsWand())} ({ToStr((Lage2CharsEN)iLage)})";
        return mitDoppelpunkt ? txt + ": " : txt;
    }
    /// <summary>Zwei Lagenbezeichnungen mit '/' getrennt, die der Lage zuerst.</summary>
    public static string ZweilagenbezeichnungenDSV((LaufendeNr<byte> einbaunr, string bez) lage, (LaufendeNr<byte> einbaunr, string bez) querlage)
        => $"{lage.bez}/{querlage.bez}";
    #endregion

    /// <summary>Höhenkote der Unterkante aus der Kote der Oberkante und der Dicke.</summary>
    public static float Seitenwechselmasz(PlattenbezogenesMasz<float, float> hkoteOKbezug) => hkoteOKbezug.Bezugsmasz - hkoteOKbezug.Dicke;

    /// <summary>Einbaureihenfolge innerhalb eines Plattenquerabschnitts (1 bis 4, von unten nach oben).</summary>
    public static class Einbau
    {
        /// <summary>Wählbare Versätze der Einbaunummern (je weiterer Plattenquerabschnitt 4).</summary>
        public static byte[] Indexoffsets => [0, Bewehrungslage<byte>.Regeloffsetdifferenz, 2 * Bewehrungslage<byte>.Regeloffsetdifferenz, 3 * Bewehrungslage<byte>.Regeloffsetdifferenz];

        /// <summary>Unten: ganz außen 1, sonst 2; oben: ganz außen 4, sonst 3. Keine Lage gibt 0.</summary>
        public static byte Index(int iLage, bool ganzaussen)
            => BamLage.IsUnten(iLage) ? (byte)(ganzaussen ? 1 : 2) : BamLage.IsOben(iLage) ? (byte)(ganzaussen ? 4 : 3) : (byte)0;
        /// <summary>Einbaunummer 1 bis 4 einer absoluten Nummer; der Rest geht als Versatz (Vielfaches von 4) hinaus.</summary>
        public static byte NormalisierterIndex(int absEinbaunr, out byte offset)
        {
            if (absEinbaunr <= 0) { offset = 0; return 0; }
            var nr = (byte)((absEinbaunr - 1) % Bewehrungslage<byte>.Regeloffsetdifferenz + 1);
            offset = (byte)(absEinbaunr - nr);
            return nr;
        }
        public static bool IsOben(int einbaunr) => NormalisierterIndex(einbaunr, out _) >= 3;
        public static Lagenseite Seite(int einbaunr) => NormalisierterIndex(einbaunr, out _) switch { 1 or 2 => Lagenseite.U, 3 or 4 => Lagenseite.O, _ => Lagenseite.Keine };
        /// <summary>Die andere Einbaunummer derselben Seite (1 ↔ 2, 3 ↔ 4).</summary>
        public static int Querlage(int einbaunr)
        {
            var nr = NormalisierterIndex(einbaunr, out var offset);
            return nr == 0 ? 0 : offset + (nr % 2 == 1 ? nr + 1 : nr - 1);
        }
        /// <summary>Z. B. "1" oder mit Querlage "1/2"; Wände kennzeichnen die Seite mit A (außen) bzw. I (innen).</summary>
        public static string Notation(byte absEinbaunr, bool wandfelder, bool mitQuerlage, string praefix)
        {
            string Nr(int n) => wandfelder ? $"{(Seite(n) == Lagenseite.U ? 'A' : 'I')}{n}" : n.ToString();
            return mitQuerlage ? $"{praefix}{Nr(absEinbaunr)}/{Nr(Querlage(absEinbaunr))}" : $"{praefix}{Nr(absEinbaunr)}";
        }
    }
    /// <summary>Einbaunummern 2 und 3 liegen innen, also über bzw. unter der Lage der Querrichtung.</summary>
    public static bool IsInnen(int einbaunr) => Einbau.NormalisierterIndex(einbaunr, out _) is 2 or 3;
}
