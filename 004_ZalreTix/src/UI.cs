/*
 * A WinForms dialog that lists a DataTable's rows in a read-only grid and lets the user pick rows,
 * then closes on OK. The caller builds the form, fills it with SetTable, shows it, and afterwards
 * reads ErsteZeilenauswahl and the static RowsSelected. Row numbers are drawn into the row headers
 * each time a row repaints, and user-facing texts come from BamSprache.Uebersetzung.
 */
using BamSprache = Melmeren.BamSprache;
using Melmeren;
using MsgBox = Melmeren.MsgBox;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ZalreTix;

public class UI : Form
{

	internal Melmeren.Index ErsteZeilenauswahl { get; private set; } = Melmeren.Index.DefaultUngueltig();
	/// <summary>
	/// Static, so shared by every UI instance; it is only replaced when OK is pressed with a valid
	/// selection, so a dialog closed with nothing selected leaves the previous dialog's values
	/// here.
	/// </summary>
	internal static Melmeren.Index[] RowsSelected;

	private System.ComponentModel.IContainer components;
	private TabControl tabControl1;
	private TabPage tpRegisterkarte0;
	private ToolStripPanel BottomToolStripPanel;
	private ToolStripPanel TopToolStripPanel;
	private ToolStripPanel RightToolStripPanel;
	private ToolStripPanel LeftToolStripPanel;
	private ToolStripContentPanel ContentPanel;
	internal DataGridView dgvTabelle;
	private DataGridViewTextBoxColumn dgvTBoxSpalte0;
	private DataGridViewTextBoxColumn dgvTBoxSpalte1;
	private DataGridViewTextBoxColumn dgvTBoxSpalte2;
	private DataGridViewTextBoxColumn dgvTBoxSpalte3;
	private Button btOK;



	public UI(string formText = null, bool nurEineZeilenauswahl = false, int anzeigespaltenanzahl = -1)
	{
		InitializeComponent();

		dgvTabelle.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
		dgvTabelle.AllowUserToAddRows = false;
		// The default of -1 keeps the four designer columns; any other value resizes the grid to
		// that many columns before SetTable runs.
		if (anzeigespaltenanzahl > -1)
			dgvTabelle.ColumnCount = anzeigespaltenanzahl;
		btOK.BackColor = dgvTabelle.DefaultCellStyle.SelectionBackColor;
		tpRegisterkarte0.Text = "👇 " + BamSprache.Uebersetzung(225, "Bitte Auswahl treffen!");

		if (formText != null)
			Text = formText;

		NurEineZeilenauswahl = nurEineZeilenauswahl;
	}



	private bool NurEineZeilenauswahl { get; init; }



	internal void SetTable(DataTable dt, DataGridViewColumnSortMode sortiermodi = DataGridViewColumnSortMode.NotSortable)
	{
		// Rows are appended, so calling SetTable twice shows the table twice.
		for (int x = 0; x < dt.Rows.Count; x++)
		{
			dgvTabelle.Rows.Add(dt.Rows[x].ItemArray);
		}
		// Indexes grid columns by the table's column index, so a table with more columns than the
		// grid (e.g. 5 columns on the default 4) throws here.
		for (int x = 0; x < dt.Columns.Count; x++)
		{
			DataGridViewColumn column = dgvTabelle.Columns[x];
			column.HeaderText = dt.Columns[x].ColumnName;
			column.SortMode = sortiermodi;
		}
	}
	//--------------------------------------------------


	private void MainForm_Load(object sender, EventArgs e)
	{

	}
	//--------------------------------------------------



	private void BtOK_Click(object sender, EventArgs e)
	{
		// With nothing selected the warning is shown and the form still closes, leaving
		// ErsteZeilenauswahl at its invalid default.
		if (dgvTabelle.SelectedRows == null || dgvTabelle.SelectedRows.Count == 0)
		{
			MsgBox.Warn(
				BamSprache.Uebersetzung(1884, "Zeile") + ": "
				+ BamSprache.Uebersetzung(1883, "Kein Eintrag ausgewählt") + "!",
				Text);
		}
		else
		{
			// In single-selection mode the dialog stays open so the user can reduce the selection.
			if (NurEineZeilenauswahl && dgvTabelle.SelectedRows.Count > 1)
			{
				MsgBox.Stop(BamSprache.Uebersetzung(1884, "Zeile") + ": "
					+ BamSprache.Uebersetzung(1886, "Bitte wählen Sie nur einen Eintrag aus."), Text);
				return;
			}
			ErsteZeilenauswahl = dgvTabelle.SelectedRows[0].Index;

			RowsSelected = new Melmeren.Index[dgvTabelle.SelectedRows.Count];
			for (var i = 0; i < dgvTabelle.SelectedRows.Count; i++)
				RowsSelected[i] = dgvTabelle.SelectedRows[i].Index;
		}
		Close();
	}
	//--------------------------------------------------


	private void dgv_SelectionChanged(object sender, EventArgs e)
	{

	}
	//--------------------------------------------------

	private void dgv_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
	{
		DataGridView grid = sender as DataGridView;

		ZeilennummerZeichnen(grid, e);
	}
	//--------------------------------------------------


	private void ZeilennummerZeichnen(DataGridView grid, DataGridViewRowPostPaintEventArgs m)
	{
		// Covers only the row-header area (RowHeadersWidth, 62 by default) of this row, and the
		// 1-based number is centred in it, so row index 0 shows "1".
		Rectangle nummerFeld = new Rectangle(m.RowBounds.Left,
			m.RowBounds.Top, grid.RowHeadersWidth, m.RowBounds.Height);

		m.Graphics.DrawString((m.RowIndex + 1).ToString(), Font, SystemBrushes.ControlText, nummerFeld,
			new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
	}
	//--------------------------------------------------


	internal static string Importauswahlthema(string nameDesZuImportierendenObjekts)
	{
		// For example, with the name "Wall" the result is the translated heading, then " → Wall".
		return BamSprache.Uebersetzung(1882, "IFC-Importauswahl") + " → " + nameDesZuImportierendenObjekts;
	}
	//--------------------------------------------------


	protected override void Dispose(bool disposing)
	{
		// components is disposed only on an explicit Dispose call, not during finalization.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	//--------------------------------------------------


	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UI));
		tabControl1 = new TabControl();
		tpRegisterkarte0 = new TabPage();
		dgvTabelle = new DataGridView();
		dgvTBoxSpalte0 = new DataGridViewTextBoxColumn();
		dgvTBoxSpalte1 = new DataGridViewTextBoxColumn();
		dgvTBoxSpalte2 = new DataGridViewTextBoxColumn();
		dgvTBoxSpalte3 = new DataGridViewTextBoxColumn();
		BottomToolStripPanel = new ToolStripPanel();
		TopToolStripPanel = new ToolStripPanel();
		RightToolStripPanel = new ToolStripPanel();
		LeftToolStripPanel = new ToolStripPanel();
		ContentPanel = new ToolStripContentPanel();
		btOK = new Button();
		tabControl1.SuspendLayout();
		tpRegisterkarte0.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)dgvTabelle).BeginInit();
		SuspendLayout();
		// 
		// tabControl1
		// 
		tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		tabControl1.Controls.Add(tpRegisterkarte0);
		tabControl1.Location = new Point(7, 33);
		tabControl1.Margin = new Padding(2);
		tabControl1.Name = "tabControl1";
		tabControl1.SelectedIndex = 0;
		tabControl1.Size = new Size(1341, 400);
		tabControl1.TabIndex = 2;
		// 
		// tpRegisterkarte0
		// 
		tpRegisterkarte0.Controls.Add(dgvTabelle);
		tpRegisterkarte0.Location = new Point(4, 24);
		tpRegisterkarte0.Margin = new Padding(2);
		tpRegisterkarte0.Name = "tpRegisterkarte0";
		tpRegisterkarte0.Padding = new Padding(2);
		tpRegisterkarte0.Size = new Size(1333, 372);
		tpRegisterkarte0.TabIndex = 0;
		tpRegisterkarte0.Text = "Make selection";
		tpRegisterkarte0.UseVisualStyleBackColor = true;
		// 
		// dgvTabelle
		// 
		dgvTabelle.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
		dgvTabelle.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
		dgvTabelle.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		dgvTabelle.Columns.AddRange(new DataGridViewColumn[] { dgvTBoxSpalte0, dgvTBoxSpalte1, dgvTBoxSpalte2, dgvTBoxSpalte3 });
		dgvTabelle.Dock = DockStyle.Fill;
		dgvTabelle.Location = new Point(2, 2);
		dgvTabelle.Margin = new Padding(4, 3, 4, 3);
		dgvTabelle.Name = "dgvTabelle";
		dgvTabelle.ReadOnly = true;
		dgvTabelle.RowHeadersWidth = 62;
		dgvTabelle.Size = new Size(1329, 368);
		dgvTabelle.TabIndex = 1;
		dgvTabelle.RowPostPaint += new DataGridViewRowPostPaintEventHandler(dgv_RowPostPaint);
		dgvTabelle.SelectionChanged += new EventHandler(dgv_SelectionChanged);
		// 
		// dgvTBoxSpalte0
		// 
		dgvTBoxSpalte0.HeaderText = "0";
		dgvTBoxSpalte0.MinimumWidth = 8;
		dgvTBoxSpalte0.Name = "dgvTBoxSpalte0";
		dgvTBoxSpalte0.ReadOnly = true;
		// 
		// dgvTBoxSpalte1
		// 
		dgvTBoxSpalte1.HeaderText = "1";
		dgvTBoxSpalte1.MinimumWidth = 8;
		dgvTBoxSpalte1.Name = "dgvTBoxSpalte1";
		dgvTBoxSpalte1.ReadOnly = true;
		// 
		// dgvTBoxSpalte2
		// 
		dgvTBoxSpalte2.HeaderText = "2";
		dgvTBoxSpalte2.MinimumWidth = 8;
		dgvTBoxSpalte2.Name = "dgvTBoxSpalte2";
		dgvTBoxSpalte2.ReadOnly = true;
		// 
		// dgvTBoxSpalte3
		// 
		dgvTBoxSpalte3.HeaderText = "3";
		dgvTBoxSpalte3.Name = "dgvTBoxSpalte3";
		dgvTBoxSpalte3.ReadOnly = true;
		// 
		// BottomToolStripPanel
		// 
		BottomToolStripPanel.Location = new Point(0, 0);
		BottomToolStripPanel.Name = "BottomToolStripPanel";
		BottomToolStripPanel.Orientation = Orientation.Horizontal;
		BottomToolStripPanel.RowMargin = new Padding(3, 0, 0, 0);
		BottomToolStripPanel.Size = new Size(0, 0);
		// 
		// TopToolStripPanel
		// 
		TopToolStripPanel.Location = new Point(0, 0);
		TopToolStripPanel.Name = "TopToolStripPanel";
		TopToolStripPanel.Orientation = Orientation.Horizontal;
		TopToolStripPanel.RowMargin = new Padding(3, 0, 0, 0);
		TopToolStripPanel.Size = new Size(0, 0);
		// 
		// RightToolStripPanel
		// 
		RightToolStripPanel.Location = new Point(0, 0);
		RightToolStripPanel.Name = "RightToolStripPanel";
		RightToolStripPanel.Orientation = Orientation.Horizontal;
		RightToolStripPanel.RowMargin = new Padding(3, 0, 0, 0);
		RightToolStripPanel.Size = new Size(0, 0);
		// 
		// LeftToolStripPanel
		// 
		LeftToolStripPanel.Location = new Point(0, 0);
		LeftToolStripPanel.Name = "LeftToolStripPanel";
		LeftToolStripPanel.Orientation = Orientation.Horizontal;
		LeftToolStripPanel.RowMargin = new Padding(3, 0, 0, 0);
		LeftToolStripPanel.Size = new Size(0, 0);
		// 
		// ContentPanel
		// 
		ContentPanel.Size = new Size(150, 150);
		// 
		// btOK
		// 
		btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		btOK.ForeColor = SystemColors.ControlText;
		btOK.Location = new Point(5, 465);
		btOK.Name = "btOK";
		btOK.Size = new Size(73, 23);
		btOK.TabIndex = 3;
		btOK.Text = "OK";
		btOK.UseVisualStyleBackColor = false;
		btOK.Click += new EventHandler(BtOK_Click);
		// 
		// UI
		// 
		AutoScaleDimensions = new SizeF(7F, 15F);
		AutoScaleMode = AutoScaleMode.Font;
		AutoScroll = true;
		AutoSize = true;
		AutoSizeMode = AutoSizeMode.GrowAndShrink;
		ClientSize = new Size(1342, 491);
		Controls.Add(btOK);
		Controls.Add(tabControl1);
		Icon = (Icon)resources.GetObject("$this.Icon");
		Margin = new Padding(2);
		MaximizeBox = false;
		Name = "UI";
		Text = "MainForm";
		Load += new EventHandler(MainForm_Load);
		tabControl1.ResumeLayout(false);
		tpRegisterkarte0.ResumeLayout(false);
		tpRegisterkarte0.PerformLayout();
		((System.ComponentModel.ISupportInitialize)dgvTabelle).EndInit();
		ResumeLayout(false);
	}
}
