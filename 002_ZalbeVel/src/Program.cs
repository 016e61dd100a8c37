/*
 * Starts the WinForms application. It sets rendering and DPI modes, registers the PDF library
 * licence and the Xbim toolkit with an Esent model store, and then checks that the required files
 * exist. Only after that check are settings read and the main ParentMDI window run. A missing
 * Settings.xml is first migrated or reset to defaults, while any other missing file ends the
 * program. The class also exposes the executable's folder and size and position limits for dialog
 * windows.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Melmeren;
using GemBox.Pdf;
using Xbim.Common;
using Xbim.Common.Configuration;
using MiviTro.Professional.vdCollections;

namespace ZalbeVel
{
	internal static partial class Program
	{
		/// <summary>
		/// Der Haupteinstiegspunkt für die Anwendung.
		/// </summary>
		[STAThread]
		private static void Main(string[] args)
		{
			// These application-wide display settings must be made before any window is created,
			// which is why they come first.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.SetHighDpiMode(HighDpiMode.PerMonitorV2);
			ComponentInfo.SetLicense("FREE-LIMITED-KEY");

			// Registers the Xbim toolkit with the Esent model store before any IFC model can be
			// opened.
			XbimServices.Current.ConfigureServices(s =>
			{
				s.AddXbimToolkit(opt => { opt.AddEsentModel(); });
			});


			// A failed file check ends Main without showing any window.
			if (!NoetigeDateienVorhanden()) { return; }

			PreSettings.ReadFile(false);
			// Dark mode is applied before the first form is constructed.
			if (PreSettings.SetzeDunkelmodus)
			{
				Application.SetColorMode(SystemColorMode.Dark);
			}

			// Only the first command-line argument is passed to the main window; any further
			// arguments are ignored.
			if (args.Length > 0)
			{
				Application.Run(new ParentMDI(args[0]));
			}
			else
			{
				Application.Run(new ParentMDI());
			}

			AppDomain.CurrentDomain.ProcessExit += new EventHandler(OnProcessExit);
		}

		/// <summary>
		/// Bool noetig Dateien vorhanden.
		/// </summary>
		private static bool NoetigeDateienVorhanden()
		{
			// Required file names in the startup folder, read back by index in the loop below.
			ITuple dateien = ("Settings.xml", "bamteclang.ran", "Melmeren.vor");
			var dependingFolder = Application.StartupPath;
			var alreadyReset = false;

			for (int i = 0; i < dateien.Length; i++)
			{
				string datei = dateien[i] as string;
				if (!File.Exists(SystempfadMgr.Combine(dependingFolder,datei)))
				{
					// Settings.xml gets one recovery attempt. The first choice is migration from
					// an older installation; otherwise settings are reset to defaults after asking
					// about imperial units.
					if (datei == "Settings.xml" && !alreadyReset)
					{
						if (MigrateSettingsFromVersion(dependingFolder,datei))
						{
							// After a successful migration the loop moves on without checking the
							// file again.
							MsgBox.Inform("Settings copied from old version of ZalbeVel.","ZalbeVel",4,null);
						}
						else
						{
							PreSettings.SetzWerkeinstellung(MsgBox.Ask("Setting to be reset to default. " + Environment.NewLine + " Do you use imperial units?","ZalbeVel Settings",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2) == DialogResult.Yes, true);
							alreadyReset = true;
							// Steps back so the same file is checked again. If it is still
							// missing, alreadyReset sends it to the error branch and the program
							// exits.
							--i; // check again, if the file exists
						}
					}
					else
					{
						MsgBox.InformError($"File missing: {datei}.\n Program exiting!","ZalbeVel");
						return false;
					}
				}
			}

			return true;
		}

		private static void OnProcessExit(object sender,EventArgs e)
		{
		}


		/// <summary>
		/// Static reference to the current ZalbeVel executable directory.
		/// </summary>
		public static string Anwendungsordnerpfad { get; } = Path.GetDirectoryName(Application.ExecutablePath);

		/// <summary>
		/// Clamping constants for layout dialog windows.
		/// </summary>
		internal static class Dialogfensterlayout
		{
			/// <summary>
			/// Lower size bounds and upper position bounds, in pixels, used when placing dialog
			/// windows.
			/// </summary>
			internal const short AllermindestBreite = 400;
			internal const short AllermindestHoehe  = 200;
			internal const short VernuenftigeMaxPositionX = 1500;
			internal const short VernuenftigeMaxPositionY = 800;
		}
	}
}
