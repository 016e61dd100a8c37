/*
 * Extension helpers for enums: they read a member's integral value, test, set and clear flag bits,
 * reverse vertical movement, look up bar diameters, and mirror quadrants or give their angle
 * range. The generic flag operations convert both operands to int through Integralwert, combine
 * the bits, and turn the result back into the enum through Cast.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using static Melmeren.String_;

namespace Melmeren
{
    public static partial class Enum_
    {
        #region Methoden von Melmeren-Enums

        /// <param name="value">this</param>
        /// <typeparam name="TEnum">Bekanntlich von einfachem Typ <see cref="int" /> (i.a. <see cref="System.UInt32" />)</typeparam>
        public static int Integralwert<TEnum>(this TEnum value) where TEnum : struct, Enum, IConvertible
            => value.ToInt32(BamGlo.InvariantCulture.NumberFormat);
        /// <summary>
        /// The value is read with the invariant number format, but int.ToString() is called without
        /// a culture.
        /// </summary>
        public static string IntegralwertString<TEnum>(this TEnum value) where TEnum : struct, Enum, IConvertible
            => value.ToInt32(BamGlo.InvariantCulture.NumberFormat).ToString();
        /// <summary>
        /// For values 0 to 9 this yields the matching digit character, e.g. 3 becomes '3'.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)] public static char Indexzeichen(this Schaltzustand sz) => (char)((byte)sz + '0');
        
        /// <summary>
        /// Adds the two members' integral values, e.g. members valued 2 and 8 give 10.
        /// </summary>
        public static int Integralwertsumme<TEnum>(this (TEnum erster, TEnum zweiter) value) where TEnum : struct, Enum, IConvertible
            => value.erster.ToInt32(BamGlo.InvariantCulture.NumberFormat) + value.zweiter.ToInt32(BamGlo.InvariantCulture.NumberFormat);
        public static string[] GetNames<TEnum>() where TEnum : struct, Enum => Enum.GetNames<TEnum>();
        public static TEnum[] GetValues<TEnum>() where TEnum : struct, Enum => Enum.GetValues<TEnum>();
        [NichtGetestet("")] public static TAttribute? GetAttribute<TAttribute>(this Enum value) where TAttribute : Attribute
        {
            Type type = value.GetType();
            // The value must be a named member, because its name is used to find the enum field
            // that carries the attributes.
            string name = Enum.GetName(type, value) !;
            // SingleOrDefault returns null when no attribute of that type is present and throws
            // when there are several.
            return type.GetField(name)                          //  I.e. System.Reflection.FieldInfo
                       .GetCustomAttributes(false)
                       .OfType<TAttribute>()
                       .SingleOrDefault();
        }
        #endregion

        #region logische, mathematische Funktionen auf (gewissen) Enums
        /// <summary>Indikator auf <see cref="TEnum" />-Obermenge.</summary>
        public static bool HasAnyOf<TEnum>(TEnum instanz, TEnum flagSet) where TEnum : struct, Enum, IConvertible
            => (instanz.Integralwert() & flagSet.Integralwert()) != 0;
        /// <summary>
        /// True when every bit of richtSet is present in richt, so an empty richtSet always gives
        /// true.
        /// </summary>
        public static bool HasFlagSet(this Koordinatenbewegung richt, Koordinatenbewegung richtSet) => (richt & richtSet) == richtSet;
        /// <summary>
        /// Generic form of the same subset test: with values 5 and 4, 5 &amp; 4 = 4 equals 4, so
        /// the result is true.
        /// </summary>
        public static bool HasFlag_<TEnum>(this TEnum instanz, TEnum gesucht) where TEnum : struct, Enum, IConvertible
        {
            int suchein = gesucht.Integralwert();
            return (instanz.Integralwert() & suchein) == suchein;
        }
        
        /// <summary>
        /// True when richt has no bits outside richtSet, e.g. 1 | 3 = 3 gives true, while 4 | 3 = 7
        /// gives false.
        /// </summary>
        public static bool HasOnlyFlagSet(this Koordinatenbewegung richt, Koordinatenbewegung richtSet) => (richt | richtSet) == richtSet;
        /// <summary>
        /// Swaps Auf for Ab or Ab for Auf and keeps every other bit; a value with neither is
        /// returned unchanged.
        /// </summary>
        internal static Koordinatenbewegung Umgekehrt(this Koordinatenbewegung richt)
        {
            // Auf is checked first, so a value holding both Auf and Ab ends up with only Ab of the
            // two.
            if (richt.HasFlag_(Koordinatenbewegung.Auf)) { richt = richt & ~Koordinatenbewegung.Auf | Koordinatenbewegung.Ab; return richt; }
            if (richt.HasFlag_(Koordinatenbewegung.Ab)) { richt = richt & ~Koordinatenbewegung.Ab | Koordinatenbewegung.Auf; return richt; }
            return richt;
        }

        public static void RHS_Hinzufuegen<TEnum>(ref TEnum instanz, TEnum hinzuzufuegende) where TEnum : struct, Enum, IConvertible
        {
            // Sets bits through int arithmetic, e.g. 1 | 4 = 5, then writes the result back
            // through the ref parameter.
            int nr1 = instanz.Integralwert();
            int nr2 = hinzuzufuegende.Integralwert();
            int v = nr1 | nr2;
            instanz = Cast<TEnum>(v);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] internal static Koordinatenbewegung Plus(this Koordinatenbewegung richt, Koordinatenbewegung richt2) => richt | richt2;
        public static Koordinatenbewegung Entferne(this Koordinatenbewegung kb, Koordinatenbewegung richtZuEntfernen) => kb & ~richtZuEntfernen;
        public static void RHS_Entfernen<TEnum>(ref TEnum instanz, TEnum zuEntfernende) where TEnum : struct, Enum, IConvertible
        {
            int nr1 = instanz.Integralwert();
            int nr2 = zuEntfernende.Integralwert();
            // Clears the given bits, e.g. 7 & ~2 = 5.
            int v = nr1 & ~nr2;
            instanz = Cast<TEnum>(v);
        }
        #endregion

        #region Tabellen-Enum

        /// <summary>
        /// Returns the bar diameter in millimetres for a bar number.
        /// </summary>
        internal static float BarSizeMM(this BarNrsMetricASTM barNr)
        {
            float barSize;
            switch (barNr)
            {
                // The listed bar numbers use fixed diameters, e.g. N25 gives 25.4.
                case BarNrsMetricASTM.N10: barSize = 9.525f; break;
                case BarNrsMetricASTM.N13: barSize = 12.7f; break;
                case BarNrsMetricASTM.N16: barSize = 15.875f; break; case BarNrsMetricASTM.N19: barSize = 19.05f; break; case BarNrsMetricASTM.N22: barSize = 22.225f; break; case BarNrsMetricASTM.N25: barSize = 25.4f; break; case BarNrsMetricASTM.N29: barSize = 28.65f; break; case BarNrsMetricASTM.N32: barSize = 32.26f; break; case BarNrsMetricASTM.N36: barSize = 35.81f; break; case BarNrsMetricASTM.N43: barSize = 43; break; case BarNrsMetricASTM.N57: barSize = 57.33f; break;
                // Other members are formatted into an 18-character stack buffer, and the text
                // after the first character is parsed as the diameter.
                default: barSize = float.Parse(barNr.ToSpan(stackalloc char[18]).Slice(1)); break;
            }
            return barSize;
        }
        internal static Quadrant Spiegeln(this Quadrant q, bool spiegelAchseHorizontal)
        {
            Quadrant ret;
            if (spiegelAchseHorizontal) { ret = q switch { Quadrant.I => Quadrant.IV, Quadrant.II => Quadrant.III, Quadrant.III => Quadrant.II, _ => Quadrant.I }; }
            else { ret = q switch { Quadrant.I => Quadrant.II, Quadrant.II => Quadrant.I, Quadrant.III => Quadrant.IV, _ => Quadrant.III }; }
            return ret;
        }
        #endregion

        /// <summary>
        /// Gives the quadrant's angle interval in radians, e.g. II spans π/2 to π, and IV is the
        /// default arm.
        /// </summary>
        internal static Range WinkelRad(this Quadrant q)
            => q switch { Quadrant.I => new Range(0, Math.PI / 2), Quadrant.II => new Range(Math.PI / 2, Math.PI), Quadrant.III => new Range(Math.PI, 3 * Math.PI / 2), _ => new Range(3 * Math.PI / 2, 2 * Math.PI) };
        /// <summary>
        /// Boxes the int and unboxes it as TEnum, which succeeds only when the enum's underlying
        /// type is int and otherwise throws InvalidCastException.
        /// </summary>
        public static TEnum Cast<TEnum>(int enumindex) where TEnum : struct, Enum, IConvertible => (TEnum)(object)enumindex;
    }

}
