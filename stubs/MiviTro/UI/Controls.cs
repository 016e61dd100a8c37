// Stands in for the outside CAD component MiviTro: the drawing control, document component, dialogs, command line,
// property grid and colour combo (plain WinForms shells), and the PDF export entry.
using System.Windows.Forms;
using MiviTro.Geometry;
using MiviTro.Professional.Control;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace MiviTro.Professional.Control
{
    public delegate void AfterNewDocumentEventHandler(object sender);
    public delegate void GetGripPointsEventHandler(object sender, gPoints gripPoints, ref bool cancel);
    public delegate void GripSelectionModifiedEventHandler(object sender, vdLayout layout, vdSelection gripSelection);
    public delegate void InitializeDocumentEventHandler(vdDocument document);
    public delegate void UnInitializeDocumentEventHandler(vdDocument document);
    public delegate void KeyDownEventHandler(KeyEventArgs e, ref bool cancel);
    public delegate void MouseDownEventHandler(MouseEventArgs e, ref bool cancel);
    public delegate void MouseMoveAfterEventHandler(MouseEventArgs e);

    /// <summary>The drawing control: a plain control that holds the active document (it draws nothing).</summary>
    public class MiviTroBaseControl : UserControl
    {
        vdDocument mDocument;

        public MiviTroBaseControl() { }

        public event AfterNewDocumentEventHandler AfterNewDocument;
        public event GetGripPointsEventHandler GetGripPoints;
        public event GripSelectionModifiedEventHandler GripSelectionModified;
        public event InitializeDocumentEventHandler InitializeDocument;
        public event UnInitializeDocumentEventHandler UnInitializeDocument;
        public event KeyDownEventHandler vdKeyDown;
        public event MouseDownEventHandler vdMouseDown;
        public event MouseMoveAfterEventHandler MouseMoveAfter;

        /// <summary>The document shown; made on first use.</summary>
        public vdDocument ActiveDocument
        {
            get
            {
                if (mDocument == null) SetActiveDocument(new vdDocument());
                return mDocument;
            }
        }

        public void SetActiveDocument(vdDocument doc)
        {
            if (mDocument == doc) return;
            if (mDocument != null) UnInitializeDocument?.Invoke(mDocument);
            mDocument = doc;
            if (doc == null) return;
            doc.ActionControl = this;
            InitializeDocument?.Invoke(doc);
            AfterNewDocument?.Invoke(this);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            bool cancel = false;
            vdKeyDown?.Invoke(e, ref cancel);
            if (!cancel) base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            bool cancel = false;
            vdMouseDown?.Invoke(e, ref cancel);
            if (!cancel) base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            MouseMoveAfter?.Invoke(e);
        }
    }
}

namespace MiviTro.Professional.Components
{
    /// <summary>Holds one document (for drawings that are opened and edited without a control).</summary>
    public class vdDocumentComponent : IDisposable
    {
        public vdDocumentComponent() { }
        public vdDocument Document { get; } = new vdDocument();
        public void Dispose() { }
    }
}

namespace MiviTro.Professional.Dialogs
{
    /// <summary>Colour choice dialog (an empty form in the stand-in).</summary>
    public class frmColor : Form
    {
        public frmColor() { }
        public frmColor(vdColor color, bool allowByLayer) { SelectedColor = new vdColor(color); }
        public vdColor SelectedColor { get; set; }
    }

    public class frmDimStyle : Form
    {
        public static DialogResult Show(vdDocument doc) => DialogResult.Cancel;
    }

    public class frmEditPointsDialog : Form
    {
        public static bool ShowExpanded { get; set; }
        /// <summary>Point editor; the stand-in returns the points unchanged.</summary>
        public static Vertexes Show(vdDocument doc, Vertexes points, MiviTroBaseControl control, vdPolyline polyline, out DialogResult result)
        {
            result = DialogResult.Cancel;
            return points;
        }
    }

    public class frmPrintManager : Form
    {
        private Button butPrint = new Button { Name = "butPrint", Text = "Print" };
        private GroupBox groupBox2 = new GroupBox { Name = "groupBox2" };
        private GroupBox groupBox3 = new GroupBox { Name = "groupBox3" };
        private GroupBox groupBox4 = new GroupBox { Name = "groupBox4" };
        private GroupBox groupBox6 = new GroupBox { Name = "groupBox6" };
        private GroupBox groupPrintArea = new GroupBox { Name = "groupPrintArea" };
        private NumericUpDown textCopies = new NumericUpDown { Name = "textCopies", Minimum = 1, Value = 1 };

        public frmPrintManager()
        {
            Controls.AddRange(new System.Windows.Forms.Control[] { butPrint, groupBox2, groupBox3, groupBox4, groupBox6, groupPrintArea, textCopies });
        }
        public frmPrintManager(vdPrint printer) : this() { Printer = printer; }
        public vdPrint Printer { get; set; }
    }

    public class GetLineTypeDialog : Form
    {
        /// <summary>Name of the chosen line type.</summary>
        public string finalSelected { get; set; }
        public static GetLineTypeDialog Show(vdDocument doc, System.Windows.Forms.Control owner, string current, bool allowByLayer)
            => new GetLineTypeDialog { DialogResult = DialogResult.Cancel, finalSelected = current };
    }

    public class GetLineWeightDialog : Form
    {
        public Constants.VdConstLineWeight finalSelected { get; set; }
        public static GetLineWeightDialog Show(vdDocument doc, System.Windows.Forms.Control owner, Constants.VdConstLineWeight current, bool allowByLayer)
            => new GetLineWeightDialog { DialogResult = DialogResult.Cancel, finalSelected = current };
    }

    /// <summary>The layer dialog: the document's layers shown on forms, with their on, frozen and locked state; OK takes the changes, and the ticked current layer becomes the active one.</summary>
    public class LayersDialog : Form
    {
        internal readonly DataGridView Liste = new DataGridView { Name = "Liste", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
        readonly List<vdLayer> mLayers = new List<vdLayer>();

        LayersDialog(vdDocument doc)
        {
            Text = "Layers";
            Liste.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Current" });
            Liste.Columns.Add(new DataGridViewTextBoxColumn { Name = "Name", ReadOnly = true });
            Liste.Columns.Add(new DataGridViewCheckBoxColumn { Name = "On" });
            Liste.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Frozen" });
            Liste.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Lock" });
            foreach (vdLayer l in doc.Layers)
            {
                if (!l.VisibleOnForms) continue;
                mLayers.Add(l);
                Liste.Rows.Add(l == doc.ActiveLayer, l.Name, l.On, l.Frozen, l.Lock);
            }
            var ok = new Button { Name = "OK", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var abbrechen = new Button { Name = "Cancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            AcceptButton = ok; CancelButton = abbrechen;
            Controls.Add(Liste); Controls.Add(abbrechen); Controls.Add(ok);
        }

        public static void Show(vdDocument doc)
        {
            using var dlg = new LayersDialog(doc);
            if (dlg.ShowDialog() == DialogResult.OK) dlg.Uebernehmen(doc);
        }

        void Uebernehmen(vdDocument doc)
        {
            Liste.EndEdit();
            for (int i = 0; i < mLayers.Count; i++)
            {
                var r = Liste.Rows[i];
                mLayers[i].On = (bool)r.Cells["On"].Value;
                mLayers[i].Frozen = (bool)r.Cells["Frozen"].Value;
                mLayers[i].Lock = (bool)r.Cells["Lock"].Value;
                if ((bool)r.Cells["Current"].Value && mLayers[i] != doc.ActiveLayer) doc.ActiveLayer = mLayers[i];
            }
            doc.IsModified = true;
        }
    }

    public class vdPrintDlg : Form
    {
        [Flags]
        public enum vdPrintInitialFlags
        {
            None = 0,
            DisablePrinterSelect = 1,
            DisablePaperSelect = 2,
            DisableWindowSelect = 4,
        }
    }
}

namespace MiviTro.Professional.vdCommandLine
{
    public class UserTextEnterPressedEventArgs : EventArgs
    {
        public UserTextEnterPressedEventArgs() { }
        public UserTextEnterPressedEventArgs(string text) { Text = text; }
        public string Text { get; }
        public bool Cancel { get; set; }
    }

    public delegate void CommandExecuteEventHandler(string commandname, bool isDefaultImplemented, ref bool success);
    public delegate void UserTextEnterPressedEventHandler(object sender, UserTextEnterPressedEventArgs e);

    /// <summary>The command line: a text box for typed commands and a history box; commands go to <see cref="CommandExecute"/>.</summary>
    public class vdCommandLine : UserControl
    {
        public vdCommandLine()
        {
            History.Dock = DockStyle.Fill;
            UserText.Dock = DockStyle.Bottom;
            UserText.KeyDown += (s, e) =>
            {
                if (e.KeyCode != Keys.Enter) return;
                var args = new UserTextEnterPressedEventArgs(UserText.Text);
                UserTextEnterPressed?.Invoke(this, args);
                if (!args.Cancel && UserText.Text.Length > 0) ExecuteCommand(UserText.Text);
                UserText.Text = "";
            };
            Controls.Add(History);
            Controls.Add(UserText);
        }

        public event CommandExecuteEventHandler CommandExecute;
        public event UserTextEnterPressedEventHandler UserTextEnterPressed;

        public vdDocument Document { get; set; }
        public TextBox UserText { get; } = new TextBox();
        public TextBox History { get; } = new TextBox { Multiline = true, ReadOnly = true };
        public string UserTextString { get => UserText.Text; set => UserText.Text = value ?? ""; }
        public bool EnablePopupForm { get; set; }
        public int MaxNumberOfCommandsShown { get; set; } = 10;
        public System.Drawing.Color PopupBackColor { get; set; }
        public bool PopupFormCenterText { get; set; }
        public System.Drawing.Font PopupFormFont { get; set; }
        public int PopupFormIconSize { get; set; }
        public bool PopupFormShowBelow { get; set; }
        public bool PopupFormShowIcons { get; set; }
        public int PopupFormWidth { get; set; }
        public System.Drawing.Color PopuphighlightColor { get; set; }
        public bool ProcessKeyMessages { get; set; }
        public bool ShowPopupFormPerigram { get; set; }

        public void SelectDocument(vdDocument doc) => Document = doc;

        /// <summary>Runs a command: the listeners of <see cref="CommandExecute"/> first, then the document's command log.</summary>
        public void ExecuteCommand(string command)
        {
            if (string.IsNullOrEmpty(command)) return;
            History.AppendText(command + Environment.NewLine);
            bool success = false;
            CommandExecute?.Invoke(command, false, ref success);
            if (!success) Document?.SendCommandActionString(command);
        }

        public void PostExecuteCommand(string command) => ExecuteCommand(command);
        public void vdProcessKeyMessage(ref Message m) { }
    }
}

namespace vdPropertyGrid
{
    /// <summary>Property grid of figures (a plain control in the stand-in).</summary>
    public class vdPropertyGrid : UserControl
    {
        public vdPropertyGrid() { }
        public object SelectedObject { get; set; }
        public int MaxSelectedObjectDisplay { get; set; }
        public bool ReadOnly { get; set; }
        public bool ShowSelectedItemComboBox { get; set; }
        public bool ShowSingleFiguresinComboBox { get; set; }
        public bool UseGroupItems { get; set; }
    }
}

namespace vdColorComboBox
{
    /// <summary>Colour picker combo (a plain combo box in the stand-in).</summary>
    public class vdColorCombo : ComboBox
    {
        public vdColorCombo() { SetStyle(ControlStyles.SupportsTransparentBackColor, true); }
        public Form ApplicationsMainForm { get; set; }
        public System.Drawing.Color BackgroundColor { get; set; }
        public vdDocument ColorDocument { get; set; }
        public System.Drawing.Font ColorFont { get; set; }
        public bool ShowIconImage { get; set; }
        public System.Drawing.Color TextColor { get; set; }
        public vdColor UserColor { get; set; }
    }
}

namespace vdDXF
{
    /// <summary>DXF import into a document.</summary>
    public class vdDXFopen
    {
        public vdDXFopen() { }
        public void LoadDXF(vdDocument doc, string path) => MiviTro.Serialize.DxfFormat.Read(doc, path);
    }
}
