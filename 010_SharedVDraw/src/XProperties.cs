using System;
using Microsoft.CodeAnalysis;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;

using Melmeren;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace SharedVDraw;


/// <summary>XProperties nachrüsten</summary>
public static partial class XProperties
{
    public static class Keys
    {
        public const char Komponententrenner = '.';
        public const string TeppichLfdNr = "E";
        public const string Teppichlaenge = "Le";

        public const string Rolloutsymbolblockkenner = "plus";

        /// <summary>
        /// Wird im Mattenplantext verwendet
        /// </summary>
        public const string IndexSuffix = "I";

        public const string RollrichtungUmkehren = "Rnow";
        public const string Stabdmsr = "D";
        public const string Manuellstabzufuehrung = "ManZuf";
        public const string Stababstand = "dist";
        public const string Uebergreifungslaenge = "overlap";
        public const string Bewehrungsmenge = "As";
        public const string ZusatzbeschriftungAnSgrp = "desc";
        public const string Bewehrungsverlegungkategorie = "dcat";
        public const string Bewehrungsfeldoffset = "offset";
        public const string BandoffsetAnSgrp = "tOffs";
        public const string BandoffsetAmTepBlock = "Band";
        public const string UeberrollbaresLochBFU = "UU";
        /// <summary>
        /// Figurname and PhaseAnPolylinie share the key "Ty", as do Pagenummer and
        /// PlanlayoutAussenrahmen with "Page"; which meaning applies depends on the object it is
        /// read from, and writing one overwrites the other on the same object.
        /// </summary>
        public const string Figurname = "Ty";
        public const string PhaseAnPolylinie = "Ty";
        public const string Nutzung = "Use";
        public const string KreisformigePolylinie = "kreisf";
        public const string SollstossAnVDrawFig = "S";
        public const string NGBTypAnPolylinie = "Typ";
        public const string XAchse = "xaxis";
        public const string Stueckzahl = "pc";
        public const string Pagenummer = "Page";
        public const string PlanlayoutAussenrahmen = "Page";
        public const string Planlayoutrahmeninhalt = "Content";
        public const string Planlayoutstempel = "0";
        public const string RollsymbolachsenMittenabweichung
           = "rollsymEccentric";
        public const string StabverteilungImBFUmrZentrieren
          = "stabfeldzentrieren";
        public const string ZwischenablageBamteclayerkenner = "Phase";
        public const string ZwischenablageBewehrungslage = "Lage";

        /// <summary>
        /// Je Lage die Schlüssel "Lage.Ph" und "Lage.Warn".
        /// </summary>
        public static Melmeren.ROLagencontainer<(string zeit, string warnung)>
          ZuletztProblemfreieBaumknotenstufe { get; }
          = Melmeren.Lagencontainer<(string zeit, string warnung)>
            .Selekt<Melmeren.Lage2CharsEN>(Melmeren.BamLage.Lagen2CharsEN, e =>
             {
                 // Each layer key is the two-letter layer name joined with Komponententrenner,
                 // giving a pair like "XY.Ph" and "XY.Warn" for a layer named "XY".
                 var name = "" + Melmeren.BamLage.ToStr(e);
                 return (name + Komponententrenner + "Ph",
                         name + Komponententrenner + "Warn");
             }, true)
            .AsReadOnly();

    }

    /// <summary>Werte, die das Komnponente von XProperties haben</summary>
    public static class Werte
    {
        public const string Teppichblockkenner = "BAMEL";
        public const string PlanlayoutAussenrahmen = "Frame";
        public const string PlanlayoutInnenrahmen = "FrameI";
        public const string Massentabellenlayoutkenner = "Masse";
    }

    extension(vdPrimary ent)
    {
        public void SetXPropDBL(string key, double value)
             => ent.XProperties[key] = value;
        public void SetXPropFLT(string key, float value)
          => ent.XProperties[key] = value;
        public void SetXPropZahl<T>(string key, T value)
          where T : IFloatingPoint<T>
          => ent.XProperties[key] = value;
        // Flags are stored as the int 1 or 0, the form GetXPropBool and GetXPropBoolAsBool3 read
        // first without parsing.
        public void SetXPropBool(string key, bool value)
         => ent.XProperties[key] = value ? 1 : 0;
        // The owner is stored as a handle, not the figure itself, and is resolved back through the
        // document in GetXFigure.
        public void SetXPropOwner(vdFigure fig)
         => ent.XProperties["Ow"] = fig.Handle;
        public void SetXPropHandle(string key, vdFigure fig)
         => ent.XProperties[key] = fig.Handle;
        public void SetXPropStr(string key, string value)
          => ent.XProperties[key] = value;
        public void SetXPropStr(int index, ReadOnlySpan<char> key, string value)
          => ent.SetXPropStr(KeyIndex(index, key), value);
        public void SetXPropInt(string key, int value)
         => ent.XProperties[key] = value;
        public void SetXPropInt(int index, ReadOnlySpan<char> key, int value)
         => ent.SetXPropInt(KeyIndex(index, key), value);
        // Writes the diameter under "D" and the spacing under "dist"; the overlap is written only
        // when given, so a NaN default leaves an existing "overlap" entry untouched.
        public void SetXProp(FlaechenbewDaten wert
          , float uebergreifungslaenge = float.NaN)
        {
            ent.SetXPropZahl("D", wert.Dmsr);
            ent.SetXPropZahl("dist", wert.Abstand.Wert);
            if (!float.IsNaN(uebergreifungslaenge))
            {
                ent.SetXPropZahl("overlap", uebergreifungslaenge);
            }
        }

        // Enums are stored as their integral value, which TryGetXPropEnum reads back through its
        // int branch.
        public void SetXProp<TEnum>(string key, TEnum value)
         where TEnum : struct, Enum, IConvertible
         => ent.SetXPropInt(key, Enum_.Integralwert(value));
    }

    /// <summary>Erstellt einen indizierten Schlüssel.</summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string KeyIndex(int index, ReadOnlySpan<char> key) => $"{key}{index}";

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    [Experimental("KlapptNochNicht")]
    private static Optional<T> XPropParsable<T>(this vdPrimary? ent, string key, IFormatProvider? provider)
      where T : ISpanParsable<T>
      => Parseable_<T>(UnsafeAccess.FindPropValue(ent.XProperties, key), provider);

    #region GetXProp...

    extension(vdPrimary ent)
    {
        ///<summary>Suche in den XProperties, ob ein Eintrag mit dem Wert <paramref name="key"/> vorhanden ist.
        ///<para>Wenn ja, dann wird der gefundene Wert als <see langword="double"/> zurückgegeben, ansonsten der <paramref name="defaultval"/> Wert.</para></summary>
        public double GetXPropDBL(string key = "0", double defaultval = 0)
          => ent.XPropZahl<double>(key, defaultval);

        ///<summary>Suche in den XProperties, ob ein Eintrag mit dem Wert <paramref name="key"/> vorhanden ist.
        ///In den Eigenschaften muß der besagte <paramref name="key"/> eine Gleitkommazahl als Zeichenkette haben.
        ///Der Wert muss der Syntax für Zahlen in <typeparamref name="T"/> folgen bezüglich unter anderem vorangestellten "+", "-" Zeichen und Punkt ".", Komma ","
        ///<para>Wenn ja, dann wird der gefundene Wert als <typeparamref name="T"/> zurückgegeben, ansonsten der <paramref name="defaultreturn"/> Wert.</para></summary>
#pragma warning disable IDE0060
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public T XPropZahl<T>(string key = "0", T defaultreturn = default)
          where T : IFloatingPoint<T>
        {
          var pv = UnsafeAccess.FindPropValue(ent.XProperties, key);
          // A value already stored with the exact type T is returned unchanged; a float stored and
          // read as double does not match here and goes through the text parse instead.
          if (pv is T wert)
            return wert;
          // Non-string values are converted via ToString, so the result depends on the formatting
          // rules Zahlen_.TryParse expects.
          if (pv is not null
              && Zahlen_.TryParse<T>(pv as string ?? pv.ToString(), out var zahl))
            return zahl;
          return defaultreturn;
        }
#pragma warning restore IDE0060

        public float GetXPropFLT(string key = "0", float defaultval = 0)
          => ent.XPropZahl<float>(key, defaultval);
        ///<summary>Suche in den XProperties, ob ein Eintrag mit dem Wert <paramref name="key"/> vorhanden ist.
        ///<para>Wenn ja, dann wird der gefundene Wert als <see langword="int"/> zurückgegeben, ansonsten der <paramref name="defaultval"/> Wert.</para></summary>
        public int GetXPropInt(string key = "0", int defaultval = 0)
          => ent.XPropGanzzahl<int>(key, defaultval);

        ///<summary>Suche in den XProperties, ob ein Eintrag mit dem Wert <paramref name="key"/> vorhanden ist.
        ///In den Eigenschaften muß der besagte <paramref name="key"/> eine ganzzahlige Zahl als Zeichenkette haben.
        ///Der Wert muss der Syntax für Zahlen in <typeparamref name="T"/> folgen bezüglich unter anderem vorangestellten "+", "-" Zeichen.
        ///<para>Wenn ja, dann wird der gefundene Wert als <typeparamref name="T"/> zurückgegeben, ansonsten der <paramref name="defaultreturn"/> Wert.</para></summary>
#pragma warning disable IDE0060
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public T XPropGanzzahl<T>(string key = "0", T defaultreturn = default)
          where T : IBinaryInteger<T>
        {
          var pv = UnsafeAccess.FindPropValue(ent.XProperties, key);
          // Same order as XPropZahl: exact type first, then parsing of the text, then the default.
          if (pv is T wert)
            return wert;
          if (pv is not null
              && Zahlen_.TryParseGanzzahl<T>(pv as string ?? pv.ToString(), out var zahl))
            return zahl;
          return defaultreturn;
        }
#pragma warning restore IDE0060


        ///<summary>Suche in den XProperties, ob ein Eintrag mit dem Wert <paramref name="key"/> vorhanden ist.
        ///In den Eigenschaften muß der besagte <paramref name="key"/> eine ganzzahlige Zahl als Zeichenkette haben.
        ///Der Wert muss der Syntax für Zahlen in <typeparamref name="T"/> folgen bezüglich unter anderem vorangestellten "+", "-" Zeichen.
        ///<para>Wenn ja, dann wird der gefundene Wert als <typeparamref name="T"/> zurückgegeben, ansonsten der <paramref name="defaultreturn"/> Wert.</para></summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (vdXProperty? xprop, T val) XPropGanzzahl<T>(string key
          , bool hinzufuegenFallsnichtvorhanden
          , T defaultreturn = default)
          where T : IBinaryInteger<T>
        {
             // When the entry is missing and hinzufuegenFallsnichtvorhanden is false, the returned
             // xprop is null, so callers must check it before writing.
             var xprop = UnsafeAccess.FindName_(ent.XProperties, key);
             if (xprop is null)
             {
                // The new entry stores defaultreturn boxed as T, so a later read through this
                // method takes the exact-type path.
                if (hinzufuegenFallsnichtvorhanden)
                  ent.XProperties.Add(key, defaultreturn
                                  , out xprop);
                return (xprop, defaultreturn);
             }
          var pv = xprop.PropValue;
          if (pv is T wert)
            return (xprop, wert);
          if (pv is not null
              && Zahlen_.TryParseGanzzahl<T>(pv as string ?? pv.ToString(), out var zahl))
            return (xprop, zahl);
          return (xprop, defaultreturn);
        }

        /// <summary>Stellt die XProperty mit dem <paramref name="key"/> und ihren Wert als <typeparamref name="T"/> bereit.
        /// <para>Fehlt sie, wird sie auf Wunsch mit <paramref name="defaultreturn"/> angelegt.</para></summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (vdXProperty? xprop, T val) XProp<T>(string key = "0"
          , bool hinzufuegenFallsnichtvorhanden = false
          , T defaultreturn = default)
          where T : INumberBase<T>, IConvertible
        {
          var xprop = UnsafeAccess.FindName_(ent.XProperties, key);

          if (xprop is null)
          {
            if (hinzufuegenFallsnichtvorhanden)
              ent.XProperties.Add(
                key, defaultreturn, out xprop);
            return (xprop, defaultreturn);
          }

          // Values of a different numeric type are converted with checked semantics, so an
          // out-of-range value gives no value and the default is returned.
          if (xprop.PropValue is T valT)
            return (xprop, valT);
          var wert = ErweiterungenBCL.CreateChecked<T>(xprop.PropValue, (IFormatProvider?)null);
          return (xprop, wert.HasValue ? wert.Value : defaultreturn);
        }
        ///<summary>Sucht in den xproperties, ob die mit name und key angezeigte
        ///Property ein Objekt vom Typ <typeparamref name="T"/> enthält.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public (vdXProperty? xprop, T val) XProperty<T>(string key = "0"
          , bool hinzufuegenFallsnichtvorhanden = false
          , T? defaultreturn = null)
          where T : class, IConvertible
        {
          var xprop = UnsafeAccess.FindName_(ent.XProperties, key);

          if (xprop is null)
          {
              if (hinzufuegenFallsnichtvorhanden)
                 ent.XProperties.Add(key, defaultreturn
                                 , out xprop);
              return (xprop, defaultreturn);
          }

          // A value of another type is not converted; the default is returned while xprop still
          // points to the existing entry.
          return (xprop, xprop.PropValue as T ?? defaultreturn);
        }

        ///<summary>Liest den ganzzahligen Wert unter dem indizierten Schlüssel
        ///aus <paramref name="key"/> und <paramref name="index"/>.</summary>
        public int GetXPropInt(int index, ReadOnlySpan<char> key, int defaultval = 0)
          => ent.GetXPropInt(KeyIndex(index, key), defaultval);
        ///<summary>Suche in den XProperties, ob ein Eintrag mit dem Wert <paramref name="key"/> vorhanden ist.
        ///In den Eigenschaften muß der besagte <paramref name="key"/> eine ganzzahlige
        ///Zahl als Zeichenkette haben, die durch "1" und "0" (und die entsprechenden Zahlenwerte)
        ///dargestellt wird.
        ///<para>Wenn ja, dann wird der gefundene Wert als Typ <see cref="bool"/> zurückgegeben, ansonsten der <paramref name="defaultval"/> Wert.</para></summary>
        public bool GetXPropBool(string key = "0", bool defaultval = false)
        {
          var wert = ent.XPropBool_(key);
          return wert.HasValue ? wert.Value : defaultval;
        }

        /// <summary>Suche in den XProperties, ob ein Eintrag mit dem Wert <paramref name="key"/> vorhanden ist.
        /// In den Eigenschaften muß der besagte <paramref name="key"/> eine ganzzahlige
        /// Zahl als Zeichenkette haben, die durch "1" und "0" (und die entsprechenden Zahlenwerte)
        /// dargestellt wird.
        /// <para>Wenn ja, dann wird der gefundene Wert als Typ <see cref="bool"/> zurückgegeben, ansonsten kein Wert.</para></summary>
        public Optional<bool> XPropBool_(string key = "0")
        {
          object? pv = UnsafeAccess.FindPropValue(ent.XProperties, key);
          if (pv is null)
          {
            return default;
          }
          try
          {
              // An unboxing cast succeeds only when the stored object is a boxed int; any other
              // boxed type (long, short, double, bool) throws and falls through to the string
              // parse below. Stored flags from SetXPropBool are 1 or 0, so they take this path.
              return (int)pv != 0;
          }
          catch
          {
            // Reached for non-int values: only the text "True" or "False" (any case) is accepted
            // here, so a stored "1" as a string yields no value rather than true.
            return !bool.TryParse(pv.ToString(), out var result)
                      ? default(Optional<bool>)
                      : result;
          }
        }

        public Bool3states GetXPropBoolAsBool3(string key = "0"
          , Bool3states defaultval = default)
        {
          var pv = UnsafeAccess.FindPropValue(ent.XProperties, key);
          if (pv is null)
          {
            return defaultval;
          }
          try
          {
            // Same unboxing rule as XPropBool_: only a boxed int avoids the exception, everything
            // else is parsed from its text.
            return Zahlen_.IntToBoolean((int)pv);
          }
          catch
          {
            // Unlike XPropBool_, the fallback parses an integer, so a stored string "1" or "0" is
            // accepted but "True" is not.
            return int.TryParse(pv as string ?? pv.ToString(), out var result)
                      ? Zahlen_.IntToBoolean(result) : defaultval;
          }
        }

        /// <summary>Gibt die unter <paramref name="key"/> per Handle referenzierte <see cref="vdFigure"/>
        /// zurück, Null falls nicht vorhanden.
        /// </summary>
        public vdFigure? GetXFigure(string key)
        {
          var pv = UnsafeAccess.FindPropValue(ent.XProperties, key);
          if (pv is null)
          {
            return null;
          }
          // A stored value that is not a vdHandle yields a null handle for the lookup rather than
          // an exception here.
          return ent.Document.FindFromHandle(
                            pv as vdHandle, typeof(vdFigure))
                        as vdFigure;
        }

        /// <summary>Übergeordnete Zeichnung, Null falls nicht vorhanden.</summary>
        public vdFigure? GetXPropOwner()
          => ent.GetXFigure("Ow");
        /// <summary>Blockgeber, Null falls nicht vorhanden.</summary>
        public vdFigure? GetXPropBlock()
          => ent.GetXFigure("Bl");

        ///<summary>Hole einen Eintrag mit dem Wert <paramref name="key"/> in den Eigenschaften als Zeichenkette.
        ///<para>Wenn nicht vohanden, dann wird der <paramref name="defaultreturn"/> Wert zurückgegeben.</para></summary>
        public string GetXPropStr(string key = "0", string defaultreturn = "")
        {
          var pv = UnsafeAccess.FindPropValue(ent.XProperties, key);
          if (pv is null)
          {
            return defaultreturn;
          }
          // A stored non-string value, such as a number, is not converted and gives the default.
          if (pv is not string str)
          {
            return defaultreturn;
          }
          return str;
        }
        public string GetXPropStr(int index, ReadOnlySpan<char> key, string defaultval = "")
          => ent.GetXPropStr(KeyIndex(index, key), defaultval);

        public string GetXPropStr(int index, ReadOnlySpan<char> key, out string keyIndex, string defaultval = "")
          => ent.GetXPropStr(keyIndex = KeyIndex(index, key), defaultval);

        /// <summary>Bewehrung im Zeichnungsobjekt XProperties.
        ///
        /// <para>Dabei wird standardmäßig der Stabdurchmesser und der Stababstand herausgegriffen.
        /// Sind diese nicht vorhanden Rückgabe von <paramref name="defaultreturn"/>.</para></summary>
        public FlaechenbewDaten GetXPropBewehrung(FlaechenbewDaten defaultreturn = default)
          => new(
            ent.XPropZahl<float>("D", defaultreturn.Dmsr),
            ent.XPropZahl<double>("dist", defaultreturn.Abstand.Wert));
        /// <summary>Bewehrung im Zeichnungsobjekt XProperties.
        ///
        /// <para>Dabei wird standardmäßig der Stabdurchmesser und der Stababstand herausgegriffen.
        /// Sind diese nicht vorhanden Rückgabe von <paramref name="defaultreturn"/>.</para></summary>
        public FlaechenbewDaten GetXPropBewehrungsdaten(out float uebergreifungslaenge
          , FlaechenbewDaten defaultreturn = default)
        {
          // Without an overlap entry this returns 0, not NaN, so it cannot be told apart from a
          // stored overlap of 0.
          uebergreifungslaenge = ent.XPropZahl<float>("overlap");
          return ent.GetXPropBewehrung(defaultreturn);
        }

        [NichtVoelligGetestetAttribute]
        public bool TryGetXPropEnum<TEnum>(string key, out TEnum value)
          where TEnum : struct, Enum, IConvertible
        {
          bool result = false;
          var raw = UnsafeAccess.FindPropValue(ent.XProperties, key);

          // A boxed int is converted to TEnum whatever the enum's underlying type;
          // it is only accepted when the number is a defined member, so 7 for an enum with members
          // 0..3 fails.
          if (raw is int i && Enum.IsDefined(typeof(TEnum), Enum.ToObject(typeof(TEnum), i)))
          {
            value = (TEnum)Enum.ToObject(typeof(TEnum), i);
            result = true;
          }
          else if (raw is string s && Enum.TryParse(s, out value))
          {
            result = true;
          }
          else if (raw is not null && Enum.IsDefined(typeof(TEnum), raw))
          {
            value = (TEnum)raw;
            result = true;
          }
          else
            value = default;
          return result;
        }
        ///<summary>Wenn keine übereinstimmende XProperty (<see cref="vdPrimary.XProperties"/>)
        ///gefunden wurde, dann wird <paramref name="defaultreturn"/> zurückgegebn.</summary>
        public TEnum XPropEnum<TEnum>(string key, TEnum defaultreturn)
          where TEnum : struct, Enum, IConvertible
        {
          return ent.TryGetXPropEnum<TEnum>(key, out var parseValue)
                      ? parseValue : defaultreturn;
        }
    }
    #endregion GetXProp...

    extension(vdXProperties xp)
    {
      ///<summary>Fügt eine neue Eigenschaft hinzu und gibt sie in <paramref name="vdXProperty"/> zurück.</summary>
      public void Add(string Name, object value
                     , out vdXProperty vdXProperty)
      {
        // The new property is appended without checking for an existing one of the same name;
        // AddFallsnichtvorhanden does that check.
        vdXProperty = new()
        {
            Name = Name
            ,
            PropValue = value,
        };
        xp.Add(vdXProperty);
      }
      /// <summary>Fügt die Eigenschaften hinzu, sofern sie noch nicht vorhanden sind.</summary>
      public void AddFallsnichtvorhanden(params ReadOnlySpan<vdXProperty> proben)
      {
         // Each probe is checked against entries already in the collection, so of two probes with
         // the same name only the first is added.
         foreach (var probe  in proben)
           if (xp[probe.Name] is null) xp.Add(probe);
      }
    }

}
