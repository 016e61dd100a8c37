/*
 * Extension helpers that map between C# bool and the project's own two- and three-state enums, and
 * to 0/1 numbers, signs and strings. They also flip and test those values. Two small classes hold
 * a flag whose getter inverts it on every read.
 */
using System;
using System.Runtime.CompilerServices;

namespace Melmeren;

public static class Logikstatus_
{
	#region  ToBinaryNum

	//   *** IMPLIZITE TYPUMWANDLUNG ***

	// * Binary * //
	public static Bool ToBool(this bool boolean) => boolean ? Bool.Yes : Bool.No;

	/// <summary>
	/// A false input does not always give False: it returns whatever the caller passes, so it can
	/// be Undefiniert or even True.
	/// </summary>
	public static Bool3states ToBool3states(this bool boolean, Bool3states defaultIfNotTrue = Bool3states.False)
		=> boolean ? Bool3states.True : defaultIfNotTrue;

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool ToBool(this Schaltzustand sz) => sz == Schaltzustand.Ein;

	// * Binary Numberic * //
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static byte AsBinaryNum(this bool b) => b ? (byte)1 : (byte)0;

	public static int ToBinaryNum(this Bool boolean) => boolean == Bool.Yes ? 1 : 0;
	public static int ToBinaryNum(this bool boolean) => boolean ? 1 : 0;

	public static BinaryNumSys ToBinaryNumSys(this bool boolean) => boolean ? BinaryNumSys.N1 : BinaryNumSys.N0;

	/// <summary>
	/// Benutzung: (boolean == true).ToBinaryNumStr()
	/// </summary>
	/// <param name="boolean"></param>
	/// <returns>Binäre-Zeichenkette (String), den zweiwertige Variablen annehmen können.</returns>
	public static string ToBinaryNumStr(this bool boolean) => boolean ? "1" : "0";

	/// <summary>
	/// Benutzung: (boolean == Bool.Yes).ToBinaryNumStr()
	/// </summary>
	/// <param name="boolean"></param>
	/// <returns>Binäre-Zeichenkette (String), den zweiwertige Variablen annehmen können.</returns>
	public static string ToBinaryNumStr(this Bool boolean) => boolean == Bool.Yes ? "1" : "0";

	/// <summary>
	/// The result is never zero: Yes gives 1 and every other value gives -1, so it can be used
	/// directly as a multiplier.
	/// </summary>
	public static int NonzeroSign(this Bool boolean) => boolean == Bool.Yes ? 1 : -1;
	public static int NonzeroSign(this bool boolean) => boolean ? 1 : -1;

	public static Vorzeichen Sign(this bool boolean, Vorzeichen falseValue) => boolean ? Vorzeichen.Positiv : falseValue;

	public static string ToStringLower(this bool boolean) => boolean ? "true" : "false";
	/// <summary>
	/// Unlike the bool overload, this one writes "yes"/"no" rather than "true"/"false".
	/// </summary>
	public static string ToStringLower(this Bool boolean) => boolean == Bool.Yes ? "yes" : "no";
	#endregion

	#region Flipped

	public static bool Flipped(this bool b) => !b;
	/// <summary>
	/// Flips by XOR with the bits of Bool.Yes, so Yes ^ Yes becomes the enum value 0.
	/// </summary>
	public static Bool Flipped(this Bool b) => b ^ Bool.Yes;

	/// <summary>
	/// Flips by XOR with the bits of Schaltzustand.Ein, so Ein becomes the enum value 0.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static Schaltzustand Flipped(this Schaltzustand sz) => sz ^ Schaltzustand.Ein;
	#endregion

	#region IsTrue, IsFalse

	public static bool IsBinaryNum1(char c) => c == '1';
	/// <summary>
	/// The length check comes before indexing, so "" returns false instead of throwing, and "11" or
	/// " 1" are also false.
	/// </summary>
	public static bool IsBinaryNum1(string Char) => Char.Length == 1 && IsBinaryNum1(Char[0]);

	// * Verhindert den Null-Check * (in C# und außerhalb). o_O <= (Objekt == Null) == false
	[MethodImpl(MethodImplOptions.AggressiveInlining)] // Schnelle Berechnung
	public static bool IsTrue(this Bool state) => state == Bool.Yes;
	[MethodImpl(MethodImplOptions.AggressiveInlining)] // Schnelle Berechnung
	public static bool IsFalse(this Bool state) => state == Bool.No;

	[MethodImpl(MethodImplOptions.AggressiveInlining)] // Schnelle Berechnung
	public static bool IsTrue(this Bool3states state) => state == Bool3states.True;
	/// <summary>
	/// Only Undefiniert falls back to defaultIfUndef; any other non-True value yields false.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)] // Schnelle Berechnung
	public static bool IsTrue(this Bool3states state, bool defaultIfUndef) => 
		state != Bool3states.Undefiniert ? state.IsTrue() : defaultIfUndef;
	#endregion

	#region TruePremise

	[MethodImpl(MethodImplOptions.AggressiveInlining)] // Schnelle Berechnung
	public static bool Konklusion(this TruePremise p) => p == TruePremise.Yes;

	public static bool Verifiziert(this TruePremise p) => p == TruePremise.Yes;
	public static bool Falsifiziert(this TruePremise p) => p == TruePremise.No;
	#endregion
}



[Obsolete("NichtGetestetAttribute", false)]
internal sealed class ZugriffsumschaltBool
{
	bool _wert;

	public ZugriffsumschaltBool(bool startWert = false) => _wert = startWert;
	public bool Wert
	{
		get
		{
			// The value is inverted before it is returned, so a new instance with startWert false
			// reads true, false, true on successive reads.
			_wert = !_wert;

			return _wert;
		}
		// Setting does not toggle; after Wert = false the next read returns true.
		set => _wert = value;
	}
}


[Obsolete("NichtGetestetAttribute", false)]
internal sealed class NachZugriffsUmschaltBool
{
	bool _wert;

	public NachZugriffsUmschaltBool(bool startWert = false) => _wert = startWert;
	public bool Wert
	{
		get
		{
			// The current value is kept before inverting, so a new instance with startWert false
			// reads false, true, false; a set value is returned unchanged by the next read.
			bool returnValue = _wert;

			_wert = !_wert;

			return returnValue;
		}
		set => _wert = value;
	}
}
