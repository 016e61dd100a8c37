using System;
using System.Windows.Forms;

using Melmeren;

namespace BamRED;

/// <summary>
/// Changes the element number in one or more machine files: the chosen files get the
/// numbers from the start number on, in list order, and are written back in place.
/// </summary>
public class ChangeElemNrDlg : Form
{
    private readonly ListBox listboxDateien = new() { Dock = DockStyle.Fill, HorizontalScrollbar = true };
    private readonly NumericUpDown nudStartNr = new() { Minimum = 1, Maximum = int.MaxValue, Value = 1, Width = 80 };
    private readonly Button btnDateien = new() { AutoSize = true };
    private readonly Button btnOK = new() { AutoSize = true, Text = "OK" };

    public ChangeElemNrDlg()
    {
        Text = BamSprache.Uebersetzung(758, "Elementnummer");
        btnDateien.Text = BamSprache.Uebersetzung(61, "Datei") + " ...";
        Label labelNr = new() { AutoSize = true, Text = Text, Margin = new Padding(10, 8, 0, 0) };
        FlowLayoutPanel leiste = new() { Dock = DockStyle.Top, AutoSize = true };
        leiste.Controls.AddRange([btnDateien, labelNr, nudStartNr, btnOK]);
        Controls.Add(listboxDateien);
        Controls.Add(leiste);
        ClientSize = new System.Drawing.Size(520, 260);
        StartPosition = FormStartPosition.CenterParent;
        AcceptButton = btnOK;
        btnDateien.Click += Dateienwaehlen_Click;
        btnOK.Click += OK_Click;
    }

    private void Dateienwaehlen_Click(object? sender, EventArgs? e)
    {
        using OpenFileDialog dlg = new()
        {
            Multiselect = true,
            Filter = "*.tec;*.pxml|*.tec;*.pxml",
            InitialDirectory = Program.Registrynode.ZuletztOrdnerpfadauswahl() ?? "",
        };
        if (dlg.ShowDialog() != DialogResult.OK)
            return;
        listboxDateien.Items.Clear();
        listboxDateien.Items.AddRange(dlg.FileNames);
    }

    private void OK_Click(object? sender, EventArgs? e)
    {
        int lfdNr = (int)nudStartNr.Value;
        foreach (string pfad in listboxDateien.Items)
        {
            // A file that can't be read is reported by the reader; the files after it stay as they are.
            REDteppichenzug teppich = new();
            if (!teppich.ReadXMLorTEC(pfad))
                return;
            teppich.LfdNr = lfdNr++;
            if (!teppich.WriteXMLorTec(pfad))
            {
                MsgBox.InformError(pfad, BamSprache.Uebersetzung(758, "Elementnummer"));
                return;
            }
        }
        Close();
    }
}
