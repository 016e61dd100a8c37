using System.ComponentModel;
using MiviTro.Professional.vdObjects;

namespace SharedVDraw;

/// <summary>Das Delegat CommandFuncPointer gibt an, welche Form die Befehlsfunktionen haben müssen.</summary>
/// <returns>
/// <c>true</c> wenn der eingegebene Befehl erkannt wurde.
/// Bei <c>false</c> wird UNKNOWN COMMAND im Kommandozeilenverlauf geschrieben.</returns>
/// <param name="doc">Das aktuelle Dokument.</param>
[DescriptionAttribute(
"Kommentar 19.08.2022 12:27 : Der boolesche Rückgabewert " +
"gibt (vor allem) an, ob der Befehl der Funktion gefunden ist oder nicht. Bei Rückgabewert = false " +
"wird UNKNOWN COMMAND im Kommandozeilenverlauf geschrieben."
)]
public delegate bool CommandFuncPointer(vdDocument doc);
