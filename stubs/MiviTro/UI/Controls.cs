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
        public static Vertexes Show(vdDocument doc, Vertexes points, MiviTroBaseControl control, vdPolyline polyline, out object result)
        {
            result = null;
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
        public vdLineType finalSelected { get; set; }
        public static GetLineTypeDialog Show(vdDocument doc, System.Windows.Forms.Control owner, string current, bool allowByLayer)
            => new GetLineTypeDialog { DialogResult = DialogResult.Cancel, finalSelected = doc?.LineTypes.FindName(current) };
    }

    public class GetLineWeightDialog : Form
    {
        public Constants.VdConstLineWeight finalSelected { get; set; }
        public static GetLineWeightDialog Show(vdDocument doc, System.Windows.Forms.Control owner, Constants.VdConstLineWeight current, bool allowByLayer)
            => new GetLineWeightDialog { DialogResult = DialogResult.Cancel, finalSelected = current };
    }

    public class LayersDialog : Form
    {
        public static void Show(vdDocument doc) { }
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

    /// <summary>The command line: a plain control; commands typed into it go to the document's command log.</summary>
    public class vdCommandLine : UserControl
    {
        public vdCommandLine() { }
        public vdDocument Document { get; set; }
        public void ExecuteCommand(string command) => Document?.SendCommandActionString(command);
        public void vdProcessKeyMessage(ref Message m) { }
    }
}

namespace vdPropertyGrid
{
    public class vdPropertyGrid : UserControl
    {
        public vdPropertyGrid() { }
        public object SelectedObject { get; set; }
    }
}

namespace vdColorComboBox
{
    public class vdColorCombo : ComboBox
    {
        public vdColorCombo() { }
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

namespace RenderFormats
{
    public static class PrinterRender
    {
        /// <summary>PDF export of print pages; the stand-in renders nothing and reports failure.</summary>
        public static bool ExportMultiPagePDF(PdfRender render, vdDocument doc, vdPrint[] pages, string path) => false;
    }
}
