using System.Collections.Generic;

namespace Melmeren;

/// <summary>
/// Enthält die Struktur eines Ordners (Untergeordneten), wobei einzelne untergeordnete
/// Elemente wiederum Ordner sein können, welche vollständig mit Ihren
/// Verzeichnisstruktur Untergeordneten rekursiv abgespeichert werden
/// </summary>
/// <param name="Untergeordneten">Eine Liste mit zusammengestzten Verzeichnisstrukturems des
/// Ordners. Sofern dies Ordner sind, können diese in der Verzeichnisstruktur mit ihren darin
/// enthaltenen Ordnern rekursiv abgespeichert werden.</param>
/// <param name="Verzeichnispfad">Der Vollständige Pfad des Ordners</param>
public record Verzeichnisstruktur<T>(string Verzeichnispfad, List<T> Untergeordneten) where T : IOPfadortsnamenkennung;
