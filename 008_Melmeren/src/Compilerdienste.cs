/*
 * Holds constructor-misuse message constants, a helper that turns a nameof(...) argument into its
 * full dotted source text, and an UnsafeAccessor-based accessor for a private backing field, with
 * a self-test for that accessor.
 */
namespace Melmeren;

public static class Compilerdienste
{
	public const string
		KonstruktorverbotHinweis = "Ungültiger Konstruktor",
		KonstruktorverbotHinweis_StaticStruct = "Konstruktor von static struct ist ungültig",
		UngueltigerKonstruktorNutzeParametrisierten =
			$"Ungültiger Konstruktor. Nutzen Sie den parametrisierten Konstruktor.";

	/// <summary>
	/// CallerArgumentExpression fills fullpath with the caller's source text, not the argument's
	/// value. The text between the first '(' and the first ')' is returned. For example,
	/// StringOf(nameof(A.B.C)) gives "A.B.C" rather than "C".
	/// </summary>
	public static string StringOf([System.Diagnostics.CodeAnalysis.ConstantExpected] string nameof_value_,
		[System.Runtime.CompilerServices.CallerArgumentExpression(nameof(nameof_value_))] string fullpath = null) =>
		fullpath.Substring(
			ErweiterungenBCL.Identity<int>(fullpath.IndexOf('('), out int zwischenschritt) + 1, fullpath.IndexOf(')') - zwischenschritt - 1);
	/// <summary>
	/// UnsafeAccessor binds LaengenpufferFeld to the compiler-generated backing field of Stab3D's
	/// Laengenpuffer auto-property by its exact field name. It returns a ref, so callers can read
	/// or write the field directly.
	/// </summary>
	public static class UnsafeAccess
	{
		/// <summary>
		/// <see cref="System.Runtime.CompilerServices.UnsafeAccessorAttribute"/>
		/// </summary>
		[Ermittlung("BackingFieldName")]
		[System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "<Laengenpuffer>k__BackingField")]
		extern internal static ref double LaengenpufferFeld(Stab3D stab);
		/// <summary>
		/// Sets Laengenpuffer to int.MaxValue through the property, then reads the backing field
		/// through the accessor. The check passes only if the setter stores the value unchanged in
		/// that field. int.MaxValue converts to double exactly, so the comparison is exact. On
		/// failure the exception message is the full path
		/// "Melmeren.Compilerdienste.UnsafeAccess.Test".
		/// </summary>
		public static bool Test()
		{
			int zuzuweisenderGesamtlaengenpuffer;
			Stab3D stab3;
			if (UnsafeAccess.LaengenpufferFeld(stab3 = new Stab3D
			{
				Laengenpuffer = (zuzuweisenderGesamtlaengenpuffer = int.MaxValue),
			}) != zuzuweisenderGesamtlaengenpuffer)
				throw new InvalidOperationException(StringOf(nameof(Melmeren.Compilerdienste.UnsafeAccess.Test)));
			return true;
		}
	}
}
