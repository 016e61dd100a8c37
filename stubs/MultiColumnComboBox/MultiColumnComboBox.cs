// Stands in for the MultiColumnComboBox control (namespace MultiColumnKomboBox; only what ZalbeVel's
// NGBDlg uses): a combo box that lists the rows of a DataTable, each row's columns side by side.
using System.ComponentModel;
using System.Data;

namespace MultiColumnKomboBox;

public class MultiColumnComboBox : ComboBox
{
	private const int Spaltenabstand = 8;
	private DataTable table;
	private int[] Spaltenbreiten = [];

	public MultiColumnComboBox(IContainer container)
	{
		container?.Add(this);
		DrawMode = DrawMode.OwnerDrawFixed;
	}

	/// <summary>The rows to choose from; rows added or removed later show at once.</summary>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public DataTable Table
	{
		get => table;
		set
		{
			table = value;
			DataSource = value;
		}
	}

	/// <summary>Index of the chosen row of Table, -1 for none.</summary>
	[DefaultValue(-1)]
	public int SelectedItemIndex
	{
		get => SelectedIndex;
		set => SelectedIndex = value;
	}

	private static string Zelle(object zeile, int spalte) => ((DataRowView)zeile).Row[spalte]?.ToString() ?? "";

	/// <summary>Each column gets the width of its widest cell; the list is as wide as all of them.</summary>
	protected override void OnDropDown(EventArgs e)
	{
		int spalten = table?.Columns.Count ?? 0;
		Spaltenbreiten = new int[spalten];
		foreach(object zeile in Items)
			for(int s = 0; s < spalten; s++)
				Spaltenbreiten[s] = Math.Max(Spaltenbreiten[s], TextRenderer.MeasureText(Zelle(zeile, s), Font).Width + Spaltenabstand);
		DropDownWidth = Math.Max(Width, Spaltenbreiten.Sum() + SystemInformation.VerticalScrollBarWidth);
		base.OnDropDown(e);
	}

	protected override void OnDrawItem(DrawItemEventArgs e)
	{
		e.DrawBackground();
		if(e.Index >= 0 && e.Index < Items.Count && table != null)
		{
			int x = e.Bounds.Left;
			for(int s = 0; s < table.Columns.Count; s++)
			{
				string text = Zelle(Items[e.Index], s);
				TextRenderer.DrawText(e.Graphics, text, Font, new Point(x, e.Bounds.Top), e.ForeColor);
				x += s < Spaltenbreiten.Length ? Spaltenbreiten[s] : TextRenderer.MeasureText(text, Font).Width + Spaltenabstand;
			}
		}
		e.DrawFocusRectangle();
		base.OnDrawItem(e);
	}
}
