// Stands in for the outside CAD component MiviTro: the drawing document (tables, layouts, handles, settings, events, files).
using System.Windows.Forms;
using MiviTro.Geometry;
using MiviTro.Professional.ActionUtilities;
using MiviTro.Professional.Constants;
using MiviTro.Professional.Control;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Render;
using MiviTro.Serialize;

namespace MiviTro.Professional.vdObjects
{
    public partial class vdDocument
    {
        /// <summary>
        /// The drawing document holds the table collections, the model and other layouts, a handle
        /// map and a set of events whose handlers can cancel a step through a ref flag. Each
        /// registered object gets a unique number from a counter; a handle read from a file is kept
        /// when it is free, and the counter moves past it. Merging copies each figure by writing it
        /// to XML and reading it back into this document, and a block the document lacks is copied
        /// before the figure that uses it.
        /// </summary>
        public delegate void ActionDrawEventHandler(object sender, object action, bool isHideMode, ref bool cancel);
        public delegate void ActionEndEventHandler(object sender, string actionName);
        public delegate void ActionErrorEventHandler(object sender, string actionName);
        public delegate void ActionStartEventHandler(object sender, string actionName, ref bool cancel);
        public delegate void AfterModifyObjectEventHandler(object sender, string propertyname);
        public delegate void BeforeModifyObjectEventHandler(object sender, string propertyname, object newvalue, ref bool cancel);
        public delegate void DrawBackgroundEventHandler(object sender, vdRender render, ref bool cancel);
        public delegate void DrawOverAllEventHandler(object sender, vdRender render, ref bool cancel);
        public delegate void FigureAfterDrawEventHandler(object sender, vdRender render);
        public delegate void FigureDrawEventHandler(object sender, vdRender render, ref bool cancel);
        public delegate void FigureMouseOverEventHandler(object sender, vdFigure.FigureMouseEventArgs args);
        public delegate void FilterFigureEventHandler(object sender, vdFigure figure, ref bool cancel);
        public delegate void ObjectHandleChangedEventHandler(object sender, vdObject obj, string ExistingHandleHEX);
        public delegate void PolarTrackAngleValidateEventHandler(object sender, gPoint referencePoint, gPoint currentPoint, double DefaultEquality, ref double NewTrackingAngle, ref bool isValid, ref bool cancel);

        public enum InsUnitsEnum
        {
            Unitless = 0,
            Inches = 1,
            Feet = 2,
            Millimeters = 4,
            Centimeters = 5,
            Meters = 6,
        }

        [Flags]
        public enum LockLayerMethodEnum
        {
            None = 0,
            Entities = 1,
            Features = 2,
            IgnoreSnap = 4,
            Associated = 8,
            FEATURE_LINES = 16,
            FEATURE_PAPERSPACE = 32,
            KEEP_NONWORKING = 64,
            SHOW_PAPER_BORDER = 128,
            Default = Entities | Features,
        }

        public enum MatchXpropertiesFlag
        {
            Default = 0,
            NewToCurrentLayer = 1,
        }

        public event ActionEndEventHandler ActionEnd;
        public event ActionErrorEventHandler ActionError;
        public event ActionStartEventHandler ActionStart;
        public event ActionDrawEventHandler OnActionDraw;
        public event AfterModifyObjectEventHandler OnAfterModifyObject;
        public event BeforeModifyObjectEventHandler OnBeforeModifyObject;
        public event FigureAfterDrawEventHandler OnDrawAfterFigure;
        public event DrawBackgroundEventHandler OnDrawBackground;
        public event FigureDrawEventHandler OnDrawFigure;
        public event DrawOverAllEventHandler OnDrawOverAll;
        public event FigureMouseOverEventHandler OnFigureMouseOver;
        public event FilterFigureEventHandler OnFilterFigure;
        public event ObjectHandleChangedEventHandler OnObjectHandleChanged;
        public event PolarTrackAngleValidateEventHandler OnPolarTrackAngleValidate;

        readonly Dictionary<ulong, vdObject> mHandles = new Dictionary<ulong, vdObject>();
        ulong mNextHandle = 1;
        readonly Stack<MatchXpropertiesFlag> mMatchX = new Stack<MatchXpropertiesFlag>();

        public vdDocument()
        {
            Layers = new vdLayers { mDocument = this };
            LineTypes = new vdLineTypes { mDocument = this };
            Blocks = new vdBlocks { mDocument = this };
            TextStyles = new vdTextstyles { mDocument = this };
            DimStyles = new vdDimstyles { mDocument = this };
            LayOuts = new vdLayouts { mDocument = this };
            ActionUtility = new ActionUtility(this);
            CommandAction = new vdCommandAction(this);
            UndoHistory = new vdUndoHistory(this);
            EnsureDefaults();
        }

        #region tables and layouts
        public vdLayers Layers { get; }
        public vdLineTypes LineTypes { get; }
        public vdBlocks Blocks { get; }
        public vdTextstyles TextStyles { get; }
        public vdDimstyles DimStyles { get; }
        public vdLayouts LayOuts { get; }
        public vdImages Images { get; } = new vdImages();
        public vdCollections.vdSelections Selections { get; } = new vdCollections.vdSelections();
        public vdPalette Palette { get; } = new vdPalette();

        vdLayout mModel, mActiveLayout;
        public vdLayout Model => mModel;
        public vdLayout ActiveLayOut { get => mActiveLayout ?? mModel; set => mActiveLayout = value; }

        public vdLayer ActiveLayer { get; set; }
        public vdTextstyle ActiveTextStyle { get; set; }
        public vdLineType ActiveLineType { get; set; }
        public vdDimstyle ActiveDimStyle { get; set; }
        public vdColor ActivePenColor { get; set; } = new vdColor();
        public VdConstLineWeight ActiveLineWeight { get; set; } = VdConstLineWeight.LW_BYLAYER;

        /// <summary>Makes the default layer, line types, text and dimension style and the model layout when missing.</summary>
        public void EnsureDefaults()
        {
            var l0 = Layers.FindName("0") ?? Layers.Add("0");
            foreach (var n in new[] { "ByLayer", "ByBlock", "Continuous" }) if (LineTypes.FindName(n) == null) LineTypes.Add(n);
            var ts = TextStyles.FindName("Standard") ?? TextStyles.Add("Standard");
            var ds = DimStyles.FindName("Standard") ?? DimStyles.Add("Standard");
            if (mModel == null)
            {
                mModel = new vdLayout();
                mModel.Name = "Model";
                mModel.RegisterIn(this);
            }
            ActiveLayer ??= l0;
            ActiveTextStyle ??= ts;
            ActiveDimStyle ??= ds;
            ActiveLineType ??= LineTypes.FindName("ByLayer");
            if (Selections.FindName("VDRAW_PREVIOUS_SELSET") == null) Selections.Add("VDRAW_PREVIOUS_SELSET", this);
        }

        /// <summary>Empties the document and makes the defaults again.</summary>
        public void ClearAll()
        {
            Layers.RemoveAll(); LineTypes.RemoveAll(); Blocks.RemoveAll(); TextStyles.RemoveAll(); DimStyles.RemoveAll(); LayOuts.RemoveAll();
            Images.RemoveAll(); Selections.RemoveAll();
            mHandles.Clear();
            mNextHandle = 1;
            mModel = null; mActiveLayout = null;
            ActiveLayer = null; ActiveTextStyle = null; ActiveDimStyle = null; ActiveLineType = null;
            ActivePenColor = new vdColor();
            FileName = "";
            EnsureDefaults();
            UndoHistory?.Clear();
            IsModified = false;
        }

        /// <summary>All figure lists: model, other layouts, blocks.</summary>
        internal IEnumerable<vdEntities> AllEntityLists()
        {
            yield return Model.Entities;
            foreach (vdLayout l in LayOuts) yield return l.Entities;
            foreach (vdBlock b in Blocks) yield return b.Entities;
        }
        #endregion

        #region handles
        /// <summary>Gives the object a handle in this document (keeping a handle that is free here).</summary>
        internal void RegisterObject(vdPrimary o)
        {
            if (o.Handle != null && mHandles.TryGetValue(o.Handle.Value, out var there) && there == o) return;
            if (o.Handle != null && !mHandles.ContainsKey(o.Handle.Value))
            {
                mHandles[o.Handle.Value] = o;
                if (o.Handle.Value >= mNextHandle) mNextHandle = o.Handle.Value + 1;
                return;
            }
            string old = o.Handle?.ToStringValue();
            o.Handle = new vdHandle(mNextHandle++);
            mHandles[o.Handle.Value] = o;
            if (old != null) OnObjectHandleChanged?.Invoke(this, o, old);
        }

        internal ulong NextHandle => mNextHandle;

        /// <summary>Forgets all handles before a drawing is read; handles from the file are then kept.</summary>
        internal void ResetHandles(ulong next)
        {
            foreach (var o in mHandles.Values) o.Handle = null;
            mHandles.Clear();
            mNextHandle = Math.Max(1, next);
        }

        internal void ReassignHandle(vdPrimary o, vdHandle h)
        {
            if (o == null) return;
            if (o.Handle != null && mHandles.TryGetValue(o.Handle.Value, out var x) && x == o) mHandles.Remove(o.Handle.Value);
            o.Handle = h;
            RegisterObject(o);
        }

        /// <summary>Gives every table entry and layout that has none a handle.</summary>
        internal void RegisterTables()
        {
            foreach (var o in Layers.Cast<vdPrimary>().Concat(LineTypes).Concat(TextStyles).Concat(DimStyles).Concat(Blocks).Concat(LayOuts).Append(Model))
                RegisterObject(o);
        }

        public vdObject FindFromHandle(vdHandle handle) => handle != null && mHandles.TryGetValue(handle.Value, out var o) ? o : null;
        public vdObject FindFromHandle(vdHandle handle, Type type)
        {
            var o = FindFromHandle(handle);
            return o != null && type != null && !type.IsInstanceOfType(o) ? null : o;
        }
        #endregion

        #region modify events
        internal bool RaiseBeforeModify(object sender, string name, object newValue)
        {
            bool cancel = false;
            OnBeforeModifyObject?.Invoke(sender, name, newValue, ref cancel);
            return !cancel;
        }
        internal void RaiseAfterModify(object sender, string name)
        {
            IsModified = true;
            OnAfterModifyObject?.Invoke(sender, name);
        }
        internal bool RaiseActionStart(string name)
        {
            bool cancel = false;
            ActionStart?.Invoke(this, name, ref cancel);
            return !cancel;
        }
        internal void RaiseActionEnd(string name) => ActionEnd?.Invoke(this, name);
        internal bool FilterFigure(vdFigure f)
        {
            bool cancel = false;
            OnFilterFigure?.Invoke(this, f, ref cancel);
            return !cancel;
        }
        #endregion

        #region settings
        public string FileName { get; set; } = "";
        public bool IsModified { get; set; }
        public ActionUtility ActionUtility { get; }
        public vdCommandAction CommandAction { get; }
        public MiviTroBaseControl ActionControl { get; set; }
        public vdUndoHistory UndoHistory { get; }
        public LUnits lunits { get; } = new LUnits();
        public AUnits aunits { get; } = new AUnits();
        public InsUnitsEnum InsUnits { get; set; } = InsUnitsEnum.Millimeters;
        public LockLayerMethodEnum LockLayerMethod { get; set; } = LockLayerMethodEnum.Default;
        public bool OrthoMode { get; set; }
        public OsnapMode osnapMode { get; set; } = OsnapMode.NONE;
        public bool OsnapModePreserve { get; set; }
        public OsnapPoints.OsnapCrossPointsAddenum OsnapCrossPointsAddvalue { get; set; }
        public Keys OsnapDialogKey { get; set; }
        public bool PolarTrack { get; set; }
        public double PolarTrackAngle { get; set; } = Math.PI / 2;
        public bool PolarTrackLock { get; set; }
        public double SnapAngle { get; set; }
        public bool ShowHatches { get; set; } = true;
        public bool LineWeightDisplay { get; set; }
        public double LineTypeScale { get; set; } = 1.0;
        public vdRenderGlobalProperties GlobalRenderProperties { get; } = new vdRenderGlobalProperties();
        public vdFileProperties FileProperties { get; } = new vdFileProperties();
        public vdToolTipDispProps ToolTipDispProps { get; } = new vdToolTipDispProps();
        /// <summary>True while actions are suspended.</summary>
        public bool FreezeActions { get; set; }
        public vdFreezeCounter FreezeEntityDrawEvents { get; } = new vdFreezeCounter();
        public gPoint LastPoint { get; set; } = new gPoint();
        /// <summary>Cursor position in the current coordinate system (set by the control; tests may set it).</summary>
        public gPoint CursorPos { get; set; } = new gPoint();
        public gPoint CCS_CursorPos() => new gPoint(CursorPos);
        /// <summary>
        /// In this stub these four view matrices are always freshly made default matrices, not
        /// matrices worked out from the current view, so nothing that goes through them follows a
        /// zoom or a pan.
        /// </summary>
        public Matrix World2ViewMatrix => new Matrix();
        public Matrix User2WorldMatrix => new Matrix();
        public Matrix World2UserMatrix => new Matrix();
        public Matrix World2PixelMatrix => new Matrix();
        /// <summary>The prompts written so far (the stand-in has no command line window).</summary>
        public List<string> PromptLog { get; } = new List<string>();
        #endregion

        #region selections
        public vdSelection GetGripSelection()
        {
            string name = "VDGRIPSET_" + ActiveLayOut.Handle?.ToStringValue();
            if (ActiveLayOut.ActiveViewPort != null) name += ActiveLayOut.ActiveViewPort.Handle?.ToStringValue();
            return Selections.Add(name, this);
        }

        /// <summary>Adds the figures of <paramref name="sel"/> to the grip selection.</summary>
        /// <summary>
        /// Copies the figures of <paramref name="sel"/> (usually of another document) to the end of
        /// the active layout. Layers, line types, styles and blocks they use are matched by name; a
        /// block this document lacks is copied along with its figures.
        /// </summary>
        public bool MergeSelection(vdSelection sel)
        {
            if (sel == null) return false;
            foreach (vdFigure f in sel) ActiveLayOut.Entities.AddItem(MergeCopy(f));
            return true;
        }

        vdFigure MergeCopy(vdFigure f)
        {
            if (f is vdFigures.vdInsert ins && ins.Block != null && ins.Document != this && Blocks.FindName(ins.Block.Name) == null)
            {
                var b = Blocks.Add(ins.Block.Name);
                b.Origin = new gPoint(ins.Block.Origin);
                foreach (vdFigure g in ins.Block.Entities) b.Entities.AddItem(MergeCopy(g));
            }
            return (vdFigure)VdclFormat.ReadObject(VdclFormat.WriteObject(f, new Serializer(new System.Xml.Linq.XElement("x"), null)), new DeSerializer(this, null), null);
        }
        #endregion

        /// <summary>One drawing pass: nothing reaches a screen, but the handlers that draw over all run (what they draw for this pass alone goes with it).</summary>
        public void Redraw(bool force)
        {
            // In this stub Redraw draws nothing. Only the draw-over-all handlers run, and they get
            // the active layout's render object; their cancel flag is set but never read.
            bool cancel = false;
            OnDrawOverAll?.Invoke(this, ActiveLayOut.Render, ref cancel);
        }

        #region no-op display and command string calls
        /// <summary>
        /// In this stub ZoomWindow has an empty body, so a call changes neither the view nor the
        /// document.
        /// </summary>
        public void ZoomWindow(gPoint p1, gPoint p2) { }
        public void Prompt(string text) { if (text != null) PromptLog.Add(text); }
        public void PostCommandActionString(MiviTroBaseControl control, string command) => CommandAction.ExecuteCommandString(command);
        public void SendCommandActionString(string command) => CommandAction.ExecuteCommandString(command);
        public void PushMatchXproperties(MatchXpropertiesFlag flag) => mMatchX.Push(flag);
        public void PopMatchXproperties() { if (mMatchX.Count > 0) mMatchX.Pop(); }
        #endregion

        #region files
        /// <summary>Reads a drawing: the stand-in's own .vdcl format or DXF. Other formats (DWG) are refused.</summary>
        public bool Open(string path)
        {
            // In this stub only DXF and the XML based extensions are read. Any other extension,
            // DWG included, returns false before ClearAll runs, so the current drawing is left as
            // it was; the same happens when an XML file fails the format check.
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return false;
            string ext = Path.GetExtension(path).ToLowerInvariant();
            try
            {
                if (ext == ".dxf")
                {
                    ClearAll();
                    DxfFormat.Read(this, path);
                }
                else if (ext == ".vdcl" || ext == ".vdml" || ext == ".xml")
                {
                    if (!VdclFormat.IsVdcl(path)) return false;
                    ClearAll();
                    VdclFormat.Read(this, path);
                }
                else return false;
            }
            catch (Exception e) when (e is IOException or System.Xml.XmlException or FormatException or InvalidDataException)
            {
                return false;
            }
            FileName = path;
            IsModified = false;
            return true;
        }

        /// <summary>Writes the drawing as .vdcl (the stand-in's own XML format) or, for a .dxf name, as DXF.</summary>
        public bool SaveAs(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            try
            {
                if (Path.GetExtension(path).Equals(".dxf", StringComparison.OrdinalIgnoreCase)) DxfFormat.Write(this, Model.Entities, new gPoint(), path);
                else VdclFormat.Write(this, path);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                return false;
            }
            FileName = path;
            IsModified = false;
            return true;
        }
        #endregion
    }
}
