/*
 * Stores per-user tree-view and window state in the Windows registry and reads the Windows colour
 * theme. All access goes through Registrynode, one WinRegistrySpeicherort under HKEY_CURRENT_USER,
 * and tree-view data sits in its subkey named by BaumansichtKnotenname. Each writer has a reader,
 * and the two must agree on conventions. A collapse state of zero is stored as an absent value and
 * read back as zero. A maximized form is stored with height zero and restored as maximized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmeren;
using Microsoft.Extensions.Primitives;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using RegMgr = ZalbeVel.RegMgr;
using WinReg = Melmeren.WinRegistrySpeicherort;
using System.Drawing;
using System.Windows.Forms;

namespace ZalbeVel;


internal static class RegMgr
{
   internal const string BaumansichtKnotenname = "Tree";

   internal static class Baumansicht
   {
      internal static class Schluessel
      {
         /// <summary>
         /// These value names are repeated as literals in Baumstrukturstatus and
         /// SchreibeBaumstrukturstatus, so renaming one here also means changing those lines.
         /// </summary>
         internal const string Projekt = "SelectedProj";
         internal const string Bauteil = "SelectedBt";
         internal const string Lage_BzwBauteilkind = "SelectedDir";
         internal const string Standort = "SelectedNode";
      }
   }

   public static void SetzeVerzeichnis(OpenFileDialog ofd)
   {
      Registrynode.SetzeOrdnerpfadauswahl(ofd);
   }

   public  static void BaumansichtknotenUmklappzustandSpeichern(string nodetag, int zustandsbitflag)
   {
      using (RegistryKey? staWw = Melmeren.RegistryMgr.OpenSubKey(Registrynode.Hauptverzeichnis, BaumansichtKnotenname, writable: true, Bool._True, out _))
      {
         // A zero flag removes the value instead of writing 0. BaumansichtknotenUmklappzustand
         // reads a missing value as 0, so both give the same result.
         if (zustandsbitflag == 0)
         {
            // -1234567890 is only the fallback returned for an absent value, so any other result
            // means an entry exists and must be deleted. A failing delete is ignored.
            if (Melmeren.RegistryMgr.Eintragswert<int>(staWw, nodetag, false, -1234567890) != -1234567890)
            {
               try
               {
                  staWw.DeleteValue(nodetag);
               }
               catch
               {
               }
            }
            return;
         }
         Melmeren.RegistryMgr.SetzeEintrag<int>(staWw, new KeyValuePair<string, int>(nodetag, zustandsbitflag));
      }
   }

   public static (string? ProjectSel, string? BtSel, string? MemberNodeSel, string? NodeSel) Baumstrukturstatus()
   {
      using (RegistryKey rwIKy = Registrynode.Hauptverzeichnis!.OpenSubKey(BaumansichtKnotenname, writable: true))
      {
         // When the tree subkey is missing, all four parts come back empty. A single missing value
         // also reads as an empty string.
         if (rwIKy == null)
         {
            return (ProjectSel: string.Empty, BtSel: string.Empty, MemberNodeSel: string.Empty, NodeSel: string.Empty);
         }
         string projekt = Melmeren.RegistryMgr.Eintragswert<string>(rwIKy, @"SelectedProj", false, string.Empty);
         string bt = Melmeren.RegistryMgr.Eintragswert<string>(rwIKy, @"SelectedBt", false, string.Empty);
         string dir = Melmeren.RegistryMgr.Eintragswert<string>(rwIKy, @"SelectedDir", false, string.Empty);
         string nodExp = Melmeren.RegistryMgr.Eintragswert<string>(rwIKy, @"SelectedNode", false, string.Empty);
         return (ProjectSel: projekt, BtSel: bt, MemberNodeSel: dir, NodeSel: nodExp);
      }
   }

   public static int BaumansichtknotenUmklappzustand(string nodetag)
   {
      using (RegistryKey staWw = Registrynode.Hauptverzeichnis!.OpenSubKey(BaumansichtKnotenname))
      {
         // A missing subkey or value yields 0, the same as a state that was cleared by writing 0.
         return staWw == null ? 0 : Melmeren.RegistryMgr.Eintragswert<int>(staWw, nodetag, false, 0);
      }
   }

   public static void SchreibeBaumstrukturstatus(TreeNode projekt, TreeNode bauteil, TreeNode lage, TreeNode standort)
   {
      RegistryKey staWw;
      using ((staWw = Melmeren.RegistryMgr.OpenSubKey(Registrynode.Hauptverzeichnis!, BaumansichtKnotenname, writable: true, Bool._True, out _)))
      {
         // A null node passes a null Tag as the value to store.
         Melmeren.RegistryMgr.SetzeEintrag<object>(staWw, new KeyValuePair<string, object>(@"SelectedProj", projekt?.Tag), true);
         Melmeren.RegistryMgr.SetzeEintrag<object>(staWw, new KeyValuePair<string, object>(@"SelectedBt", bauteil?.Tag), true);
         Melmeren.RegistryMgr.SetzeEintrag<object>(staWw, new KeyValuePair<string, object>(@"SelectedDir", lage?.Tag), true);
         Melmeren.RegistryMgr.SetzeEintrag<object>(staWw, new KeyValuePair<string, object>(@"SelectedNode", standort?.Tag), true);
      }
   }

   public static void LayoutSpeichern(Form form, string? formText = null)
   {
      WinReg regmgmt = Registrynode;
      string dname = $"DLG_{formText ?? form.Text}";
      // Height 0 marks a maximized form, and LayoutWiederherstellen reads it back that way; the
      // width is kept as is.
      Size bSize = new Size(form.Width, form.WindowState == FormWindowState.Maximized ? 0 : form.Height);
      Point point = form.Location;
      regmgmt.SetzeDialoglayout(dname, bSize, ref point);
   }

   public static void LayoutWiederherstellen(Form frm, string? tx = null)
   {
      if (Registrynode.DialoglayoutVersuch("DLG_" + (tx ?? frm.Text), out (Size panelSize, Point point) done))
      {
         if (done.panelSize.Height == 0)
         {
            frm.WindowState = FormWindowState.Maximized;
         }
         else
         {
            // A saved position that lies outside every screen is reset to (0,0), so the form
            // cannot open where it is unreachable.
            if (!SystemInformation.VirtualScreen.Contains(done.point))
            {
               done.point = default(Point);
            }
            // Minimum sizes apply only when the caller passes "Main" as tx, not when the form text
            // merely is Main. A height below 200 becomes 400 and a width below 400 becomes 600, so
            // 350×150 is restored as 600×400.
            if (tx == @"Main")
            {
               if (done.panelSize.Height < 200)
               {
                  // Size is a struct inside the tuple, so it is copied, changed and assigned back.
                  var sah = done.panelSize;
                  sah.Height = 400;
                  done.panelSize = sah;
               }
               if (done.panelSize.Width < 400)
               {
                  var sah2 = done.panelSize;
                  sah2.Width = 600;
                  done.panelSize = sah2;
               }
            }
            frm.Size = done.panelSize;
            frm.Location = done.point;
         }
      }
   }

   internal static WinReg Registrynode { get; } = new WinReg(RegistryHive.CurrentUser, @"SOFTWARE\MELMEREN\BAMe9", @"lastDir", default(ValueTuple<string, string, string, string>));

   /// <summary>
   /// Evaluated once, when the class is initialized. A value of 0 for AppsUseLightTheme means apps
   /// use the dark theme.
   /// </summary>
   public static bool AppFarbthemaImDunkelmodus { get; } = WindowsFarbthema() == 0;

   public static int WindowsFarbthema(bool systemfarbthema = false)
   {
      try
      {
         // -1 is returned when the value name is missing. When the key itself is missing, GetValue
         // returns null, the unboxing cast throws, and the catch reports 1, a light theme.
         return (int)Registry.GetValue(
            keyName: @"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Themes\Personalize",
            systemfarbthema ? @"SystemUsesLightTheme" : @"AppsUseLightTheme",
            defaultValue: -1);
      }
      catch
      {
         return 1;
      }
   }
}
