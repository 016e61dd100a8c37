using System.Collections;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmeren;
internal readonly struct NachrichtAnServerSendLog(bool verbunden, int kundennummer, bool gesendet, (bool KontingentAktiv, int Restkontingent, bool SoftwareGesperrt) kontingenz, string exception = null)
{
    internal readonly bool Verbunden = verbunden;
    internal readonly bool Gesendet = gesendet;
    internal readonly bool KontingentAktiv = kontingenz.KontingentAktiv;
    internal readonly bool SoftwareGesperrt = kontingenz.SoftwareGesperrt;
    internal readonly int Kundennummer = kundennummer;
    internal readonly int Restkontingenz = kontingenz.Restkontingent;
    internal readonly string Exception = exception;
}



internal unsafe class ReaktionAufServerantwort
{
    internal Softwareupdatemgr Update = new("", false);
    internal TabPage Anzuzeigender;
    internal bool FormSchliesen;
    internal string MitteilungAnBenutzer;
}

/// <summary>
///     Bevorzugte Wahl für die Anzeige (falls mehrere Formen möglich sind)
/// </summary>
public readonly ref struct AnzeigefensterMehrwegwrapper
{
    internal readonly bool
        BeimNaechstenVerbergen_EndgueltigSchliessen;

    private readonly Besetztstatusanzeige Fenster;

    [Obsolete("Ungültiger Konstruktor", true)]
    public AnzeigefensterMehrwegwrapper()
    {
        Fenster = null;
        BeimNaechstenVerbergen_EndgueltigSchliessen = false;
    }

    /// <summary>
    /// A null window is not checked here, and Dispose always calls Verbergen, so the window must be
    /// non-null when the wrapper is disposed.
    /// </summary>
    public AnzeigefensterMehrwegwrapper(Besetztstatusanzeige fenster, string titel = null,
        bool fenster_BeimNaechstenVerbergenEndgueltigSchliessen = false, Bool anzeigen = Bool.Yes)
    {
        Fenster = fenster;
        // With the default Bool.Yes the window is shown at once; any other value leaves it hidden
        // and the title is ignored.
        if (anzeigen == Bool.Yes) Fenster.Anzeigen(titel);
        BeimNaechstenVerbergen_EndgueltigSchliessen = fenster_BeimNaechstenVerbergenEndgueltigSchliessen;
    }

    public void Dispose()
    {
        // Hiding always runs first, so a window that is shown again is reused unless the closing
        // flag was set at construction.
        Fenster.Verbergen();
        // The IsDisposed check skips Close on a window that was already closed and disposed
        // elsewhere; only the flag decides whether the form is closed for good.
        if (BeimNaechstenVerbergen_EndgueltigSchliessen && !Fenster.IsDisposed) Fenster.Close();
    }
}

/// <summary>
///     Ein struct für die Verwendung in Schleifen, die eine "aktuelle Kante" bearbeiten.
///     ACHTUNG: Ich habe explizit auf ein implizites "wrap Around" verzichtet, so dass man sich bewusst sein muss,
///     dass man den Zeiger auf das Ende der jeweiligen Schleife selbst anpassen muss.
///     Und der Konvention nach zeitgleich auch am Ende vorbeikam. Dann kann man auf ihn zugreifen...
///     (Nutzen: Wenn man später mit einem Multithreading derselben Liste vor hat,
///     bedeutet dies implizit auch, dass nur die Mindestanforderungen nötig sind, um
///     Schreibzugriffe während Leseiteration auszuschliessen... => Check nach Count nur wenn bearbeitet wird...)
/// </summary>
internal unsafe ref struct PolygonkantenSchleifenorbiter
{
    private Indexfolge wf;
    public readonly int Knotenanzahl;
    public Indexfolge AktuelleKante { readonly get => wf; private set => wf = value; }

    /// <summary>
    ///     Ein struct für die Verwendung in Schleifen, die eine "aktuelle Kante" bearbeiten.
    ///     ACHTUNG: Ich habe explizit auf ein implizites "wrap Around" verzichtet, so dass man sich bewusst sein muss,
    ///     dass man den Zeiger auf das Ende der jeweiligen Schleife selbst anpassen muss.
    ///     Und der Konvention nach zeitgleich auch am Ende vorbeikam. Dann kann man auf ihn zugreifen...
    ///     (Nutzen: Wenn man später mit einem Multithreading derselben Liste vor hat,
    ///     bedeutet dies implizit auch, dass nur die Mindestanforderungen nötig sind, um
    ///     Schreibzugriffe während Leseiteration auszuschliessen... => Check nach Count nur wenn bearbeitet wird...)
    /// </summary>
    [Obsolete("Ungültiger Konstruktor", true)]
    public PolygonkantenSchleifenorbiter()
    {
        AktuelleKante = new();
        Knotenanzahl = 0;
    }

    public PolygonkantenSchleifenorbiter(IList<Punkt> polygon, out bool eingangInSchleifeZulaessig)
    {
        // The first edge runs from the last vertex back to vertex 0, so the closing edge of the
        // polygon comes first. For four points it starts as (3, 0).
        AktuelleKante = new(CollectionExts.LastIndex(polygon), 0);
        Knotenanzahl = polygon.Count;
        // Loops may only start when there are at least two vertices; with zero or one vertex no
        // edge exists.
        eingangInSchleifeZulaessig = Knotenanzahl > 1;
    }

    /// <summary>
    ///     Rendert "false" wenn man über das Ende hinweg weitermachen würde.
    ///     Nützlich nur für Schleifen, die aktuelle Kante konsumieren und "nachher" ggf weiterlaufen.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool Fortfahren()
    {
        // The start of the new edge is the end of the old one. Starting at (3, 0), the calls give
        // (0, 1), (1, 2), (2, 3), and then (3, 4), which returns false.
        AktuelleKante = new(AktuelleKante.Leiter, AktuelleKante.Leiter + 1);
        // The index is never wrapped here, so the edge that ends past the last vertex is built but
        // reported as false; the caller must stop and not use it.
        return AktuelleKante.Leiter < Knotenanzahl;
    }

    internal void Next(bool vorwarts)
    {
        // Going forward the step starts from the end of the edge, and going backward from its
        // start, so in both directions the two edges share one vertex.
        Index a = vorwarts ? AktuelleKante.Leiter : AktuelleKante.Vorfolger;
        Index b = Index.Next(a, vorwarts, Knotenanzahl);
        // The pair is swapped when going backward, so the edge still keeps its order from the
        // lower to the higher position in the walk.
        AktuelleKante = vorwarts ? new Indexfolge(a, b) : new Indexfolge(b, a);
    }

    /// <summary>
    /// In a closed polygon the number of edges equals the number of vertices.
    /// </summary>
    public readonly int Kantenanzahl => Knotenanzahl;
}

public readonly unsafe partial struct Gleichheitsrechner<T>(delegate*<T, T, bool> gleichheitrechner) : IGleichheitsrechner<T>
    where T : IEquatable<T>
{
    private readonly delegate*<T, T, bool> Rechner = gleichheitrechner;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool Equatable(T a, T b)
    {
        return a.Equals(b);
    }
}

/// <summary>
///     Um strikt gleiche Implementierungen unter einem DelegatenTyp zu fassen.
/// </summary>
public readonly unsafe partial struct CircaGleichheit<T, TToleranz>(delegate*<T, T, TToleranz, bool> rechner, TToleranz absToleranz)
    : IGleichheitsrechner<T>
    where TToleranz : IEquatable<TToleranz>
{
    /// <summary>
    ///     Dieser Struct der Gleichheitsrechnung ist zweckentfremdet, man muss diese Exponate aber auch nicht als Rechner
    ///     ausdrücken.
    /// </summary>
    public readonly TToleranz Toleranz = absToleranz;

    private readonly delegate*<T, T, TToleranz, bool> Rechner = rechner;

    /// <summary>
    /// The default value of this struct holds a null function pointer, and this flag lets callers
    /// detect that before calling through it.
    /// </summary>
    public bool RechnerIsNull => Rechner == null;

    public CircaGleichheit<T, TToleranz> MitNeuerToleranz(TToleranz toleranz)
    {
        // Only the tolerance changes; the same comparison function is kept.
        return new(Rechner, toleranz);
    }

    public static CircaGleichheit<Punkt, double> Punktrechner(double absToleranz)
    {
        return new(&Punkt.EqualsApprox, absToleranz);
    }

    public static CircaGleichheit<Punkt_Index, double> Punktrechner_(double absToleranz)
    {
        return new(&Punkt_Index.PunktEquals, absToleranz);
    }

    public static CircaGleichheit<OrthoLinie, double> OrthoLinieRechner(double absToleranz)
    {
        return new(&OrthoLinie.EqualsApprox, absToleranz);
    }
}

/// <summary>
///     Um strikt gleiche Implementierungen unter einem DelegatenTyp zu fassen.
/// </summary>
public readonly unsafe partial struct Rundgleichheit<T>(delegate*<T, byte, T> rundungsfunc, HexadezNumSys anzahlNkommastellen)
    : IGleichheitsrechner<T>
    where T : IEquatable<T>
{
    public readonly delegate*<T, byte, T> Gerundet = rundungsfunc;
    /// <summary>
    /// The value is narrowed to a byte, so only values up to 255 keep their meaning.
    /// </summary>
    private readonly byte AnzahlNkommastellen = (byte)anzahlNkommastellen;

    public static Rundgleichheit<Punkt> Punktgleichheit(HexadezNumSys anzahlNkommastellen)
    {
        return new(&Punkt.Gerundet, anzahlNkommastellen);
    }
}

internal readonly unsafe struct Praedikat<T, TReferenz>(delegate*<T, TReferenz, bool> kriterium, TReferenz referenz)
{
    private readonly TReferenz Referenz = referenz;

    private readonly delegate*<T, TReferenz, bool> Kriterium = kriterium;
}

[StructLayout(LayoutKind.Auto)]
public readonly unsafe struct Selektor<T, TResult> : ISelektor<T, TResult>
{
    public readonly Func<T, TResult> Func;

    public Selektor(Func<T, TResult> func)
    {
        Func = func;
    }

    public TResult Selekt(T wert)
    {
        return Func(wert);
    }
}

[StructLayout(LayoutKind.Auto)]
public readonly partial struct Rundzahlselektor<T, TResult>(Func<T, TResult> func, byte anzahlNkommastellen)
    : ISelektor<T, TResult>
    where TResult : IFloatingPoint<TResult>
{
    public readonly Func<T, TResult> Func = func;
    private readonly int AnzahlNkommastellen = anzahlNkommastellen;
}

[StructLayout(LayoutKind.Auto)]
internal readonly unsafe struct Binaryselektor<T, TResult>(Predicate<T> func, TResult returnIfTrue, TResult returnIfFalse)
    : ISelektor<T, TResult>
{
    public readonly Predicate<T> Praedikat = func;
    private readonly TResult True = returnIfTrue;
    private readonly TResult False = returnIfFalse;

    public TResult Selekt(T wert)
    {
        if (!Praedikat(wert))
            return False;

        return True;
    }
}

[StructLayout(LayoutKind.Auto)]
internal readonly unsafe struct BinaryselektorByRef<T, TKey>(
    Func<T, TKey> selektor,
    Func<TKey, TKey, bool> predicate,
    TKey returnIfTrue,
    TKey returnIfFalse,
    TKey referenz)
    : ISelektor<T, TKey>
{
    public readonly Func<T, TKey> Selektor = selektor;
    public readonly Func<TKey, TKey, bool> Praedikat = predicate;
    private readonly TKey True = returnIfTrue;
    private readonly TKey False = returnIfFalse;
    private readonly TKey Referenz = referenz;

    public TKey Selekt(T wert)
    {
        if (!Praedikat(Selektor(wert), Referenz))
            return False;

        return True;
    }

    public void ZwangNeusetze(TKey returnIfTrue, TKey returnIfFalse, TKey referenz)
    {
        // These three writes change readonly fields in place through Unsafe.AsRef. They reach the
        // caller's value only when it is called on a variable; on a copy the change is lost.
        Unsafe.AsRef(in True) = returnIfTrue;
        Unsafe.AsRef(in False) = returnIfFalse;
        Unsafe.AsRef(in Referenz) = referenz;
    }
}

public static class Delegaten
{
    /// <summary>
    ///     Nutzen? Nicht direkt, u.U. ist die Verwendung von Lambdas besser, denn dieses Konstrukt ist nicht besser als z.B. "t
    ///     => t" möchte man keine Werte prüfen, ist die Verwendung von Default besser, für die Prädikate: "t => true" möchte
    ///     man keine Werte prüfen, die sind besser als dieses Konstrukt, es sei denn man braucht die in einer Signatur wie:
    ///     (Predicate<T>) t => true
    ///     Also wenn man explizit ein Delegate möchte something like "SelfThenNew", "ThenSelfThenNew" sind konkrete
    ///     Anwendungsfälle
    ///     für diese Delegatenstrukturen!
    /// </summary>
    public static T Identity<T>(T t)
    {
        return t;
    }

    public static void TuNichts<T>(T a)
    {
    }

    public static string ToStringF<T>(T e)
    {
        return e.ToString();
    }

    public static Predicate<T> TruePredikat<T>()
    {
        return e => true;
    }

    public static bool TruePredikat_<T>(T a)
    {
        // This always returns true; the default(bool) part adds nothing.
        return default(bool) || true;
    }

    public static Predicate<T> FalsePredikat<T>()
    {
        return e => false;
    }

    /// <summary>
    /// A null list counts as empty, so callers do not need their own null check.
    /// </summary>
    public static Predicate<IList> NullOrEmptyPredicate => e => e == null || e.Count == 0;
    public static int CollCount<T>(T e) where T : IList => e.Count;

    internal static T GetFirstParameterFunc<T>(T a, T b)
    {
        return a;
    }

    /// <summary>
    ///     !!SEHR NÜTZLICH!! für Fälle in denen Ein Namensraum in Konflikt tritt,wo man ihm in einer Lambda-Expression den
    ///     Bezug entnehmen will,
    ///     da Lambda-Expressions nur einen Parameterdefinitionsblock haben. Der Selektor (z.B.) kann dann anstelle von t1 =>
    ///     t1.Item1 durch item1Selektor(t1) ersetzt werden.
    ///     <para>Sicherheitshalber nur für "TupleList" verwenden. Wenn man dies tut, kann der Wechsel auf TupleSpans-Varianten
    ///     nachträglich
    ///     einfach approbiert werden.</para>
    /// </summary>
    public static Func<(T1, T2), T1> Item1Selektor<T1, T2>(IList<(T1, T2)> a) => Item1Selektor;

    public static Func<(T1, T2), T1> Item1Selektor<T1, T2>(Span<(T1, T2)> a) => Item1Selektor;
    public static Func<(T1, T2), T1> Item1Selektor<T1, T2>(Lagencontainer<(T1, T2)> a) => Item1Selektor;

    /// <summary>
    ///     !!SEHR NÜTZLICH!! für Fälle in denen Ein Namensraum in Konflikt tritt,wo man ihm in einer Lambda-Expression den
    ///     Bezug entnehmen will,
    ///     da Lambda-Expressions nur einen Parameterdefinitionsblock haben. Der Selektor (z.B.) kann dann anstelle von t1 =>
    ///     t1.Item1 durch item2Selektor(t1) ersetzt werden.
    ///     <para>Sicherheitshalber nur für "TupleList" verwenden. Wenn man dies tut, kann der Wechsel auf TupleSpans-Varianten nachträglich
    ///     einfach approbiert werden.</para>
    /// </summary>
    public static Func<(T1, T2), T2> Item2Selektor<T1, T2>(IList<(T1, T2)> a) => Item2Selektor;

    public static Func<(T1, T2), T2> Item2Selektor<T1, T2>(Span<(T1, T2)> a) => Item2Selektor;

    /// <summary>
    /// When T1 and T2 are the same type, calls to the Item1Selektor and Item2Selektor overloads for
    /// pairs are easy to mix up.
    /// </summary>
    [NichtEmpfohlen("wenn T1 und T2 gleich sind")]
    public static T1 Item1Selektor<T1, T2>((T1, T2) e)
    {
        return e.Item1;
    }

    public static T2 Item2Selektor<T1, T2>((T1, T2) e)
    {
        return e.Item2;
    }

    public static T1 Item1Selektor<T1, T2, T3>((T1, T2, T3) e)
    {
        return e.Item1;
    }

    public static T2 Item2Selektor<T1, T2, T3>((T1, T2, T3) e)
    {
        return e.Item2;
    }

    public static T3 Item3Selektor<T1, T2, T3>((T1, T2, T3) e)
    {
        return e.Item3;
    }

    public static Comparison<T> Comparison<T>(bool descending) where T : IComparable
    {
        // The descending order swaps the operands instead of negating the result, which avoids the
        // overflow of negating int.MinValue.
        return descending ? new((a, b) => b.CompareTo(a)) : new Comparison<T>((a, b) => a.CompareTo(b));
    }

    public static Comparer<T> Comparer<T>(bool descending) where T : IComparable<T>
    {
        return descending ? System.Collections.Generic.Comparer<T>.Create((a, b) => b.CompareTo(a))
            : System.Collections.Generic.Comparer<T>.Create((a, b) => a.CompareTo(b));
    }

    public static Comparer<T> Comparer<T, TKey>(this Func<T, TKey> keySelector, bool descending)
        where TKey : IComparable<TKey>
    {
        // The key selector runs on every comparison, so a slow key costs about twice per compare
        // during a sort.
        return descending ? System.Collections.Generic.Comparer<T>.Create((a, b) => keySelector(b).CompareTo(keySelector(a)))
            : System.Collections.Generic.Comparer<T>.Create((a, b) => keySelector(a).CompareTo(keySelector(b)));
    }

    public static Comparison<T> Comparison<T, TKey>(this Func<T, TKey> keySelector, bool descending)
        where TKey : IComparable<TKey>
    {
        return descending ? new((a, b) => keySelector(b).CompareTo(keySelector(a)))
            : new Comparison<T>((a, b) => keySelector(a).CompareTo(keySelector(b)));
    }

    public static int Item1Comparison<T1, T2>((T1, T2) a, (T1, T2) b) where T1 : IComparable<T1>
    {
        return a.Item1.CompareTo(b.Item1);
    }

    public static int Item1AbsteigendeComparison<T1, T2>((T1, T2) a, (T1, T2) b) where T1 : IComparable<T1>
    {
        return b.Item1.CompareTo(a.Item1);
    }

    public static int Item2Comparison<T1, T2>((T1, T2) a, (T1, T2) b) where T2 : IComparable<T2>
    {
        return a.Item2.CompareTo(b.Item2);
    }

    public static int Item2AbsteigendeComparison<T1, T2>((T1, T2) a, (T1, T2) b) where T2 : IComparable<T2>
    {
        return b.Item2.CompareTo(a.Item2);
    }

    public static int AbsteigendeComparison<T>(T a, T b) where T : IComparable<T>
    {
        return b.CompareTo(a);
    }
}

public readonly struct SelektorComparison<T, TKey>
{
    public readonly Func<T, TKey> Selektor;
    public readonly Comparison<T> Comparison;

    public SelektorComparison(Func<T, TKey> selektor, Comparison<T> comparison)
    {
        Selektor = selektor;
        Comparison = comparison;
    }

    public static SelektorComparison<Ty, TyKey> New<Ty, TyKey>(Func<Ty, TyKey> selektor, bool descendingComparision)
        where TyKey : IComparable<TyKey>
    {
        // The comparison is built from the same selector, so both fields always agree on the key.
        return new(selektor, selektor.Comparison(descendingComparision));
    }
}
