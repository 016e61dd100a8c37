// Stands in for UIToolbox's RadioGroupBox and RadioButtonPanel (only what ZalbeVel's FilterDlg
// uses): group boxes whose caption is a radio button, and a panel in which those radio buttons act
// as one group.
using System.ComponentModel;

namespace UIToolbox;

/// <summary>A GroupBox whose caption is a radio button; its other controls can follow that button.</summary>
public class RadioGroupBox : GroupBox
{
	private readonly RadioButton Kopfknopf = new() { AutoSize = true, AutoCheck = false, Location = new Point(6, 0) };
	private bool disableChildrenIfUnchecked;

	public RadioGroupBox()
	{
		Controls.Add(Kopfknopf);
		Kopfknopf.Click += (_, _) => Checked = true;
		Kopfknopf.CheckedChanged += (_, _) =>
		{
			KinderFreigeben();
			CheckedChanged?.Invoke(this, EventArgs.Empty);
		};
		ControlAdded += (_, _) => KinderFreigeben();
	}

	public event EventHandler CheckedChanged;

	/// <summary>The caption, shown by the radio button.</summary>
	public override string Text
	{
		get => Kopfknopf.Text;
		set => Kopfknopf.Text = value;
	}

	[DefaultValue(false)]
	public bool Checked
	{
		get => Kopfknopf.Checked;
		set => Kopfknopf.Checked = value;
	}

	/// <summary>When set, the box's other controls are enabled only while its radio button is checked.</summary>
	[DefaultValue(false)]
	public bool DisableChildrenIfUnchecked
	{
		get => disableChildrenIfUnchecked;
		set
		{
			disableChildrenIfUnchecked = value;
			KinderFreigeben();
		}
	}

	private void KinderFreigeben()
	{
		foreach(Control kind in Controls)
			if(kind != Kopfknopf) kind.Enabled = !disableChildrenIfUnchecked || Checked;
	}
}

/// <summary>A panel whose RadioGroupBoxes act as one group: checking one unchecks the others.</summary>
public class RadioButtonPanel : Panel
{
	private IEnumerable<RadioGroupBox> Gruppen => Controls.OfType<RadioGroupBox>();

	/// <summary>Checks the given box and unchecks all others.</summary>
	public void SetDefaultRadioGroupBoxState(RadioGroupBox checkedBox)
	{
		foreach(var gruppe in Gruppen) gruppe.Checked = gruppe == checkedBox;
	}

	/// <summary>From now on, checking one of the panel's boxes unchecks the others.</summary>
	public void AddCheckEventListeners()
	{
		foreach(var gruppe in Gruppen)
			gruppe.CheckedChanged += (sender, _) =>
			{
				if(((RadioGroupBox)sender).Checked) SetDefaultRadioGroupBoxState((RadioGroupBox)sender);
			};
	}
}
