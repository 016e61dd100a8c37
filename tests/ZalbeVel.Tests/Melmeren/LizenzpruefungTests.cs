using System.Windows.Forms;
using LicenceServer;
using Melmeren;
using Microsoft.Win32;
using Xunit;

namespace ZalbeVel.Tests.Lizenz;

/// <summary> The licence check every program runs at its start (new EinsatzmgrObnoRio, then
/// Lizenzgueltigkeit), against the refusing stand-in server on 127.0.0.1. It sets BamGlo.Einsatzmgr, so it
/// runs in the collection of the tests that change BamGlo. </summary>
[Collection("Programmzustand")]
public class LizenzpruefungTests
{
	[Fact]
	public void ProgrammstartBleibtOhneLizenzWennDerServerAblehnt()
	{
		using var server = new Ablehnungsserver(0);
		using (var con = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\BAMBEE\CON"))
		{
			con.SetValue("RemoteHost", "127.0.0.1");
			con.SetValue("RemotePort", server.Port.ToString());
			con.SetValue("Knr", "4711");
		}

		var vorher = BamGlo.Einsatzmgr;
		string gezeigteSeite = null;
		var lizenzgueltig = true;
		Exception fehler = null;
		var programmstart = new Thread(() =>
		{
			try
			{
				// The licence dialog is modal: close it, as the user would, once it shows the answer.
				var schliesser = new System.Windows.Forms.Timer { Interval = 200 };
				schliesser.Tick += (_, _) =>
				{
					if (Application.OpenForms["WinsockForm"] is not { Visible: true } dialog) return;
					schliesser.Stop();
					gezeigteSeite = ((TabControl)dialog.Controls["tabControl1"]).SelectedTab?.Name;
					dialog.Close();
				};
				schliesser.Start();
				var einsatzmgr = new EinsatzmgrObnoRio(new Programdaten(BamAnwendung.SollaVik, new Versionszahl(1.5f), Guid.NewGuid()));
				lizenzgueltig = einsatzmgr.Lizenzgueltigkeit();
			}
			catch (Exception e) { fehler = e; }
			finally { BamGlo.Einsatzmgr = vorher; }
		}) { IsBackground = true };
		programmstart.SetApartmentState(ApartmentState.STA);
		programmstart.Start();

		Assert.True(programmstart.Join(TimeSpan.FromSeconds(60)), "the licence dialog did not end");
		Assert.Null(fehler);
		Assert.True(server.AbgelehnteAnfragen >= 1);
		Assert.False(lizenzgueltig);
		// The refusal asks for an activation code instead of releasing the program.
		Assert.Equal("tabPageCode", gezeigteSeite);
	}
}
