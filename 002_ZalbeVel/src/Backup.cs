using Microsoft.VisualBasic; 
using System;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.IO;
using System.Linq; 
using System.Runtime.CompilerServices;
using Melmeren;

namespace ZalbeVel;
/// <summary>
/// Builds and fills backup folders, copying only backup-relevant file types.
/// </summary>
public static class Backup
{
   internal const string BamOrdnername = "BamBackup"; 
   /// <summary>
   /// Creates the folder under roaming ApplicationData if missing. By default an existing one is
   /// emptied, and GgfMelden receives the result.
   /// </summary>
   public static DirectoryInfo AppDatOrdnerBereiten(string untergeordneterName, bool fallsVorhanden_Leeren = true)
   {      
      DirectoryInfo cAdG = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), untergeordneterName));
      if (cAdG.Exists)
      {
         if (fallsVorhanden_Leeren)
            Melmeren.MsgBox.GgfMelden(cAdG.Empty(), nameof(AppDatOrdnerBereiten));
      }
      else
      {
         cAdG.Create();
      }
      return cAdG;
   }

   /// <summary>
   /// Machine-file folders are left out of BAM backups.
   /// </summary>
   private static readonly ReadOnlyArray<string> MaschinendateienOrdnernamen = new([
     Maschinendateiformat.UserDefinedFP5Path.ToString(),
     Maschinendateiformat.GeometriccodPath.ToString(),
     "MachineFileImport"
     ]);
    public static void Copy(bool isBamBackup, string quellordnerpfad, string zielordnerpfad, Melmeren.Pfadortsoptionen fallsVorhanden_ZielordnerBereinigen = Melmeren.Pfadortsoptionen.Ordner | Melmeren.Pfadortsoptionen.Zielordnerpfad)
   {
      var ordnerBackupQuelle = new DirectoryInfo(quellordnerpfad);
      var ordnerBackupZiel = new DirectoryInfo(zielordnerpfad);
 
      string? NS = isBamBackup ? SprachenMgr.Datensicherung : null;

      // The target is cleaned before copying unless the options are Keine; the message caption is
      // only set for BAM backups.
      if (fallsVorhanden_ZielordnerBereinigen != Pfadortsoptionen.Keine && ordnerBackupZiel.Exists)
         Melmeren.MsgBox.GgfMelden(ordnerBackupZiel.Bereinigen(zuLoeschendeUntergeordneten: fallsVorhanden_ZielordnerBereinigen), NS);

      if (isBamBackup)
      {
         CopyAll(ordnerBackupQuelle, ordnerBackupZiel, ausnahmeOrdnernamen: MaschinendateienOrdnernamen);
      }
      else
      {
         CopyAll(ordnerBackupQuelle, ordnerBackupZiel);
      }
   }

   private static readonly FrozenSet<string> BackupDateiendungen = new string[] { @".vdcl", BamBauteil.Dateiendung, NichtBamBewEinerLage.Dateiendung, BamTeppich.Dateiendung, @".xbt"}.ToFrozenSet();
   /// <summary>
   /// Copies the backup-relevant files of the source directory (quelle) and its subdirectories into the destination directory (ziel), 
   /// overwriting existing files there, 
   /// excluding subfolders whose name is one of ausnahmeOrdnernamen.
   /// </summary>
   /// <param name="quelle">The source directory from which to copy.</param>
   /// <param name="ziel">The destination directory to which files and subdirectories are copied. This directory will be created if it does not already exist.</param>
   /// <param name="zusatzDateinamenZuSichern">Additional file names that are copied regardless of their extension.</param>
   public static void CopyAll(DirectoryInfo quelle, DirectoryInfo ziel, FileAttributes attributeNeuesZielordners = FileAttributes.Normal, IList<string>? ausnahmeOrdnernamen = default, string[]? zusatzDateinamenZuSichern = null)
   {
      if (!ziel.Exists)
      {
         ziel.Create();
         // Attributes are set only on folders created here, never on existing ones.
         ziel.Attributes = attributeNeuesZielordners;
      }

      foreach (FileInfo file in quelle.EnumerateFiles())
      {
         if (SollGesichertWerden(@file) || zusatzDateinamenZuSichern != null && zusatzDateinamenZuSichern.Contains(@file.Name, SystempfadMgr.Namensvergleich ))
         {
            try
            {
               // Existing files are overwritten, and a file that fails to copy is skipped without
               // stopping the rest.
               file.CopyTo(Path.Combine(ziel.FullName, file.Name), true);
            }
            catch
            {
            }
         }
      }

      ausnahmeOrdnernamen ??= [];
      foreach (DirectoryInfo unterordner in quelle.EnumerateDirectories())
      {
         // Skipping the target folder stops the copy from recursing into a backup that lies inside
         // its own source.
         if (!ausnahmeOrdnernamen.Contains(unterordner.Name, SystempfadMgr.Namensvergleich) && unterordner.FullName != ziel.FullName)
         {
            try
            {
               // zusatzDateinamenZuSichern is not passed on, so extra names count only in the top
               // folder.
               CopyAll(unterordner, ziel.CreateSubdirectory(unterordner.Name), attributeNeuesZielordners, ausnahmeOrdnernamen);
            }
            catch
            {
            }
         }
      }
   }

   /// <summary>
   /// Copies the document's drawing file into the folder <see cref="BamOrdnername"/> next to it
   /// (or into <paramref name="zielordnerpfad"/>), its name followed by the time stamp or the
   /// number, e.g. "CADFile_20250717-131800.vdcl". False when there is no file or it could not be
   /// copied (reported when <paramref name="fehlerMelden"/>).
   /// </summary>
   internal static bool Datei(MiviTro.Professional.vdObjects.vdDocument doc, Microsoft.CodeAnalysis.Optional<OneOf.OneOf<DateTime, LaufendeNr<int>>> kennung = default, string? zielordnerpfad = null, bool fehlerMelden = true)
   {
      var quelle = doc?.FileName;
      if (String_.IsNullOrEmpty(quelle) || !File.Exists(quelle)) return false;
      var zusatz = !kennung.HasValue ? DateTime.Now.ToString("yyyyMMdd-HHmmss")
         : kennung.Value.Match(zeit => zeit.ToString("yyyyMMdd-HHmmss"), nr => nr.Wert.ToString("D4"));
      try
      {
         var ordner = Directory.CreateDirectory(zielordnerpfad ?? Path.Combine(Path.GetDirectoryName(quelle)!, BamOrdnername));
         File.Copy(quelle, Path.Combine(ordner.FullName, $"{Path.GetFileNameWithoutExtension(quelle)}_{zusatz}{Path.GetExtension(quelle)}"), true);
         return true;
      }
      catch (Exception e)
      {
         if (fehlerMelden) Melmeren.MsgBox.GgfMelden(e, SprachenMgr.Datensicherung);
         return false;
      }
   }

   [MethodImpl(MethodImplOptions.AggressiveInlining)]
   private static bool SollGesichertWerden(FileInfo file)
   {
      var dateierWeiterung = Dateiendungen.Parse(file.FullName);
      // Of all .vdcl files, only CADFile.vdcl is backed up.
      if ((Dateiendungen.Equals(dateierWeiterung, @".vdcl") && !SystempfadMgr.NameEquals(file, @"CADFile.vdcl")))
         return false;

      return BackupDateiendungen.Contains(dateierWeiterung, Dateiendungen.Comparer);
   }
}
