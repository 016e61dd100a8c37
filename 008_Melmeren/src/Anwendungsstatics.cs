using System.Collections.Frozen;
using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>The Win32 message box (user32.dll), usable without a WinForms message loop (e.g. in the licence client).</summary>
public static partial class User32
{
	public enum MessageBoxButtons : uint { Ok = 0, OkCancel = 1, AbortRetryIgnore = 2, YesNoCancel = 3, YesNo = 4, RetryCancel = 5 }

	public enum MessageBoxIcon : uint { None = 0, Error = 0x10, Question = 0x20, Warning = 0x30, Information = 0x40 }

	public enum MessageBoxResult { None = 0, Ok = 1, Cancel = 2, Abort = 3, Retry = 4, Ignore = 5, Yes = 6, No = 7 }

	[LibraryImport("user32.dll", EntryPoint = "MessageBoxW", StringMarshalling = StringMarshalling.Utf16)]
	private static partial int MessageBoxW(nint hWnd, string text, string caption, uint typ);

	public static class MessageBox
	{
		public static MessageBoxResult Show(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.Ok, MessageBoxIcon icon = MessageBoxIcon.None)
			=> (MessageBoxResult)MessageBoxW(0, text ?? string.Empty, caption ?? string.Empty, (uint)buttons | (uint)icon);
	}
}

/// <summary>Unit symbols used in dimension texts.</summary>
public static class EinheitSymbols
{
	/// <summary>Inch sign (").</summary>
	public const char Zoll = '"';
	/// <summary>Foot sign (').</summary>
	public const char Fuss = '\'';
}

/// <summary>Angle constants in radians.</summary>
public static class Mathe_
{
	public const double Radianten0 = 0;
	public const double HalberPi = Math.PI / 2;
	public const float Sqrt2 = 1.41421356f;
}

/// <summary>Character sets and digit helpers.</summary>
public static class CharExts
{
	/// <summary>The capital letters A to Z (e.g. spreadsheet column names).</summary>
	public static IReadOnlyList<char> BuchstabenEN { get; } = Enumerable.Range('A', 26).Select(c => (char)c).ToArray();

	/// <summary>The characters of a whole number: digits and the minus sign.</summary>
	public static readonly FrozenSet<char> Integerzeichen = "0123456789-".ToFrozenSet();

	/// <summary>The character with the given UTF-16 code.</summary>
	public static char Char(int code) => (char)code;

	/// <summary>True for the ASCII digits 0 to 9.</summary>
	public static bool IsNumberEN(this char c) => char.IsAsciiDigit(c);

	/// <summary>The value of an ASCII digit ('7' gives 7).</summary>
	public static int ToDigit(char c) => c - '0';

	/// <summary>Index of the first character of <paramref name="text" /> that is in <paramref name="zeichen" />, else -1.</summary>
	public static int IndexOfAny(this ReadOnlySpan<char> text, FrozenSet<char> zeichen)
	{
		for (int i = 0; i < text.Length; i++)
			if (zeichen.Contains(text[i])) return i;
		return -1;
	}
}
