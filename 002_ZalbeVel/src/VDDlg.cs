/*
 * Hosts the drawing control in a form and connects document and control events so that drawing,
 * selection, keyboard and mouse input follow the application's rules. When a document is
 * initialized, it attaches handlers for actions, drawing, modification, mouse-over and handle
 * clashes, and applies render, snap and toolbar settings. The action start, end and error handlers
 * keep the name of the running "Cmd" action in BefehlsnameImVorgangOhneCmd, which the right-click
 * handler reads to decide whether to simulate Enter. Ctrl+right-click can set a one-shot flag that
 * cancels the next figure mouse-over event. Figures on matching layers, and the hatches inside a
 * block, are drawn with hatches forced on while entity draw events are frozen. Space after the
 * move or copy button asks for a distance and places the stored selection.
 */
using Microsoft.Extensions.Primitives;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using System.Windows.Forms;
using MiviTro.Actions;
using MiviTro.Geometry;
using MiviTro.Professional.Control;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Render;
using MiviTro.Serialize;
using Melmeren;
using RebarGroup;
using SharedVDraw;

namespace ZalbeVel
{
   public partial class VDDlg : GenericForm
   {
      /// <summary>
      /// Drawing control that fills the form; InitializeComponent creates it, so it is null before
      /// the constructor has called that method.
      /// </summary>
      public MiviTroBaseControl VDctrl;
      /// <summary>
      /// Name of the current "Cmd" action without its prefix, or Empty when none runs;
      /// doc_ActionStart sets it, doc_ActionEnd and doc_ActionCanc clear it, and Ctrl+right-click
      /// sets it to "modify".
      /// </summary>
      public StringSegment BefehlsnameImVorgangOhneCmd = StringSegment.Empty;
      /// <summary>
      /// One-shot flag set when Ctrl+right-click modified a figure; the next doc_OnFigureMouseOver
      /// cancels its event and resets the flag.
      /// </summary>
      bool OnFigureMouseOverHandled = false;
      /// <summary>
      /// Selection and reference point that AuswahlAmNeuenOrtPlatzieren_NachEntfernung reads
      /// through Gl.VD and resets to default once a distance has been handled.
      /// </summary>
      internal (MiviTro.Professional.vdCollections.vdSelection? selection, gPoint referencePoint) AuswaehlenVorTastengesteuerteEingabeumleitung;
      public static vdInsert Dragins; //Windowsmessage-kontrolliert Gripfigur MouseMove
      public VDDlg()
      {
         // InitializeComponent creates VDctrl, so the subscriptions below must come after this
         // call.
         InitializeComponent();
         VDctrl.InitializeDocument += new InitializeDocumentEventHandler(BaseControl_InitializeDocument);
         VDctrl.UnInitializeDocument += new UnInitializeDocumentEventHandler(BaseControl_UnInitializeDocument);
         VDctrl.MouseMoveAfter += new MouseMoveAfterEventHandler(BaseControl_MouseMoveAfter);
      }
      private void doc_OnBeforeModifyObject(object sender, string propertyname, object newvalue, ref bool cancel)
      {
      }
      private void doc_OnAfterModifyObject(object sender, string propertyname)
      {
         // Only outside the Zerlegung phase and while the layer phase is Manual do modifications
         // of the listed object kinds pass LagenMgr.Lage() to Gl.SetzeZuletztProblemfreieStufe.
         if (Gl.CurrReadyphase != VDrawModellbereich.Baumknotenfolge.Zerlegung && Gl.AktuelleBamlayerphase == Bamlayerkenner.Manual)
         {
            bool isTeppichModified = false;
            // A block reference counts only when TeppichMgr.IsBamElement accepts it, every
            // Stabgruppe counts, and all other senders leave the flag false.
            if (sender is vdInsert { } blockRef)
            {
               isTeppichModified = TeppichMgr.IsBamElement(blockRef);
            }
            else if (sender is Stabgruppe stabgruppe)
            {
               isTeppichModified = true;
            }
            if (isTeppichModified)
            {
               Gl.SetzeZuletztProblemfreieStufe(LagenMgr.Lage());
            }
         }
      }

      private void doc_OnActionDraw(object sender, object action, bool isHideMode, ref bool cancel)
      {
      }
      private void doc_OnObjectHandleChanged(object sender, vdObject obj, string ExistingHandleHEX)
      {
         var doc = sender as vdDocument;
         // Looks up the object that still holds the old handle, so the prompt can name the types
         // of both objects.
         vdObject existingObj = doc.FindFromHandle(new vdHandle(ExistingHandleHEX));
         doc.Prompt($"\r\nhandle of object type {obj.GetType().Name} dublicated with object type {existingObj.GetType().Name} changed from {ExistingHandleHEX} to {obj.Handle} ");
         // Resets the prompt once the message has been written.
         doc.Prompt(null);
      }
      private void BaseControl_InitializeDocument(vdDocument doc)
      {
         // With no document, nothing is attached.
         if (doc == null) return;
         doc.ActionEnd += new vdDocument.ActionEndEventHandler(doc_ActionEnd);
         doc.ActionStart += new vdDocument.ActionStartEventHandler(doc_ActionStart);
         doc.ActionError += new vdDocument.ActionErrorEventHandler(doc_ActionCanc);
         doc.OnDrawFigure += new vdDocument.FigureDrawEventHandler(doc_OnDrawFigure);
         // Two handlers share OnDrawFigure and run in subscription order: doc_OnDrawFigure first,
         // then doc_OnDrawFigureHatch.
         doc.OnDrawFigure += new vdDocument.FigureDrawEventHandler(doc_OnDrawFigureHatch);
         doc.OnDrawBackground += new vdDocument.DrawBackgroundEventHandler(doc_OnDrawBackground);
         doc.OnDrawAfterFigure += new vdDocument.FigureAfterDrawEventHandler(doc_onAfterDrawFigure);
         // Base entry of the freeze stack; the draw helpers below push true before their nested
         // Draw calls and pop afterwards, so this entry stays underneath.
         doc.FreezeEntityDrawEvents.Push(false);
         doc.OnActionDraw += new vdDocument.ActionDrawEventHandler(doc_OnActionDraw);
         doc.OnBeforeModifyObject += new vdDocument.BeforeModifyObjectEventHandler(doc_OnBeforeModifyObject);
         doc.OnAfterModifyObject += new vdDocument.AfterModifyObjectEventHandler(doc_OnAfterModifyObject);
         doc.OnDrawOverAll += new vdDocument.DrawOverAllEventHandler(doc_OnDrawOverAll);
         doc.OnFigureMouseOver += new vdDocument.FigureMouseOverEventHandler(doc_OnFigureMouseOver);
         doc.OnFilterFigure += new vdDocument.FilterFigureEventHandler(doc_OnFilterFigure);
         doc.OnObjectHandleChanged += new vdDocument.ObjectHandleChangedEventHandler(doc_OnObjectHandleChanged);
         VDctrl.vdKeyDown += new KeyDownEventHandler(BaseControl_vdKeyDown);
         VDctrl.GetGripPoints += new GetGripPointsEventHandler(BaseControl_GetGrip);
         doc.GlobalRenderProperties.SelectionPreview = vdRenderGlobalProperties.SelectionPreviewFlags.ByAll;
         // The final selection preview combines ByAll with ByCrossWindow.
         doc.GlobalRenderProperties.SelectionPreview = vdRenderGlobalProperties.SelectionPreviewFlags.ByAll | vdRenderGlobalProperties.SelectionPreviewFlags.ByCrossWindow;
         VDctrl.AfterNewDocument += new AfterNewDocumentEventHandler(BaseControl_AfterNewDocument);

         //Cursoranpassungen
         PreSettings.AnwendenIm(doc);
         doc.GlobalRenderProperties.CrossSize = 10;
         doc.OsnapCrossPointsAddvalue = MiviTro.Geometry.OsnapPoints.OsnapCrossPointsAddenum.NoDraw;

         doc.GlobalRenderProperties.IgnoreHatchOsnaps = true;
         Gl.MdiParent.SchalteDefaultObjektfaengeEin();
         CmdFuncsMgr.OsnapClicked(doc, false); //Um den osnaptool haendisch anzupassen, wenn verschiedene Hatchobjektfänge ab Grundeinstellung gesetzt sind
         // Colors the ortho and fill buttons from the document's OrthoMode and ShowHatches, so the
         // toolbar matches the new document.
         ParentMDI.TastenhintergrundfarbenKontrollieren(default(Microsoft.CodeAnalysis.Optional<System.Drawing.Color>),
                                                        (Gl.MdiParent.ortho, Melmeren.Tastenstatus.Betaetigbarer(doc.OrthoMode)),
                                                        (Gl.MdiParent.Fill, Melmeren.Tastenstatus.Betaetigbarer(doc.GlobalRenderProperties.ShowHatches)));

         // Wenn ein neues Dokument geöffnet wird, aber auch einfach nur die aktuelle Zeichnung
         // neu angelegt wird, dann soll vor dem Speichern auf jeden Fall gefragt werden, ob es überhaupt
         // gelöscht werden soll.
         doc.ToolTipDispProps.FontStyle = new System.Drawing.Font("Arial", 7.5f, System.Drawing.FontStyle.Regular);
         // A document with no file name starts as unmodified, so opening an empty drawing alone
         // does not count as a change.
         if (doc.FileName == "") doc.IsModified = false;



      }

      private void BaseControl_UnInitializeDocument(vdDocument document)
      {
         // Delegates built from the same target and method compare equal, so these new instances
         // remove the earlier subscriptions.
         VDctrl.vdKeyDown -= new KeyDownEventHandler(BaseControl_vdKeyDown);
         VDctrl.AfterNewDocument -= new AfterNewDocumentEventHandler(BaseControl_AfterNewDocument);
      }

      private void doc_ActionStart(object sender, string actionName, ref bool cancel)
      {
         // Compares the first three characters with "Cmd" and stores the rest as a segment; for
         // "CmdMove" that is offset 3, length 4, giving "Move". Slice needs actionName to have at
         // least three characters.
         if (MemoryExtensions.SequenceEqual(actionName.AsSpan().Slice(0, 3), "Cmd".AsSpan()))
            BefehlsnameImVorgangOhneCmd = new StringSegment(actionName, 3, actionName.Length - 3);
      }
      private static bool IsMoveGripAction(string actionName)
      {
         return actionName == "BaseAction_CmdMoveGripPoints";
      }
      private void doc_ActionEnd(object sender, string actionName)
      {
         // Ending a "Cmd" action clears the stored name, and ending CmdExplode also forces a full
         // redraw; ending the grip-move action closes the distance dialog.
         if (MemoryExtensions.SequenceEqual(actionName.AsSpan().Slice(0, 3), "Cmd".AsSpan()))
         {
            BefehlsnameImVorgangOhneCmd = StringSegment.Empty;
            if (actionName == "CmdExplode")
            {
               Gl.Doc().Redraw(true);
            }
         }
         else if (IsMoveGripAction(actionName))
            DistanceDlg.Destroy();
      }
      private void doc_ActionCanc(object sender, string actionName)
      {
         // Only a cancelled grip move closes the distance dialog and clears the stored name; other
         // cancelled actions leave it unchanged.
         if (IsMoveGripAction(actionName))
         {
            DistanceDlg.Destroy();
            BefehlsnameImVorgangOhneCmd = StringSegment.Empty;
         }
         return;
      }

      private void doc_OnDrawOverAll(object sender, vdRender render, ref bool cancel)
      {
         // Every over-all draw pass hands its render to Hilfskonstruktion.
         Hilfskonstruktion.KonstrukteInsModellUebermitteln(render);
      }

      private void VDctrl_MouseDown(object sender, MouseEventArgs e)
      {
         const Keys ctrl = Keys.Control;

         // Continues only for the right button while Ctrl is held; HasFlag also accepts Ctrl
         // combined with other modifiers.
         if (!(e.Button == MouseButtons.Right && ModifierKeys.HasFlag(ctrl))) return;

         vdDocument doc = Gl.Doc();
         gPoint cursorPt = doc.CCS_CursorPos();
         // The cursor position in user coordinates is turned into a world point for Modify.
         gPoint worldPoint = doc.User2WorldMatrix.Transform(cursorPt);

         var layout = doc.ActiveLayOut;
         var lockLayerMethod = doc.LockLayerMethod;
         const vdDocument.LockLayerMethodEnum sperrfolge = vdDocument.LockLayerMethodEnum.IgnoreSnap;
         // If LockLayerMethod contains IgnoreSnap, that bit is cleared just for the pick and
         // restored right after it, so GetEntityFromPoint runs without it.
         bool imSperrfolgeredundant = (lockLayerMethod & sperrfolge) != 0;

         if (imSperrfolgeredundant)
            doc.LockLayerMethod = lockLayerMethod & ~sperrfolge;

         // Picks at the mouse position in pixels, using the layout render's pick size.
         var clickedEntity = layout.GetEntityFromPoint(e.Location, layout.Render.GlobalProperties.PickSize, false);

         if (imSperrfolgeredundant)
            doc.LockLayerMethod = lockLayerMethod;

         // A nonzero result from Modify sets the flag, so the mouse-over handler cancels its next
         // event instead of calling Modify again.
         if (clickedEntity != null && (byte)vdFigurenmodifikation.Modify(clickedEntity, worldPoint, false) != 0)
         {
            OnFigureMouseOverHandled = true;
         }
         // Set even when nothing was hit, so later unmodified right-clicks skip SimulateEnter
         // until an action handler replaces or clears the name.
         BefehlsnameImVorgangOhneCmd = "modify";
      }

      private void doc_OnFigureMouseOver(object sender, vdFigure.FigureMouseEventArgs args)
      {

         // Consumes the flag: exactly one mouse-over event is cancelled per successful
         // Ctrl+right-click.
         if (OnFigureMouseOverHandled == true)
         {
            OnFigureMouseOverHandled = false;
            args.Cancel = true;
            return;
         }
         else
         {
            args.Cancel = false;
         }

         switch (args.MouseAction)
         {
            case vdFigure.FigureMouseEventArgs.FigureMouseAction.Click:
               const Keys ctrl = Keys.Control;

               // A Ctrl+click on a figure calls Modify with the world point under the cursor; the
               // result is not used.
               if (!ModifierKeys.HasFlag(ctrl)) return;

               vdDocument doc = Gl.Doc();
               gPoint cursorPt = doc.CCS_CursorPos();
               gPoint worldPoint = doc.User2WorldMatrix.Transform(cursorPt);

               vdFigurenmodifikation.Modify(args.Entity, worldPoint, false);
               return;

            default:
               return;
         }
      }

      private void BaseControl_AfterNewDocument(object sender)
      {
      }
      internal static void BaseControl_AfterDrawFigure(object sender, vdRender b)
      {
         Gl.print("Control afterdrawfigure");
         // Senders that are not figures get only the first message.
         if (sender is not vdFigure fig) return;
         Gl.Doc().Print("Aftrdraw {0}", fig.GetType().Name);
      }

      private void BaseControl_GetGrip(object sender, gPoints gripPoints, ref bool cancel)
      {
         if (sender is not vdPolyline pl) return;
         // Only polylines whose layer name maps to the BewF phase, and which have a nonzero
         // HandleId, are stored in BamDrag.GetGripBewFU; the grip points themselves are left
         // unchanged.
         if (!Bamlayerkenner.BewF.Equals(LayerMgr.Bamtecphasename(pl.Layer.Name))) return;
         if (pl.HandleId != 0) BamDrag.GetGripBewFU = pl;
      }

      private void BaseControl_vdKeyDown(System.Windows.Forms.KeyEventArgs e, ref bool cancel)
      {
         CmdFuncsMgr.HandleKeyDown(e, ref cancel, true);
      }

      private void BaseControl_MouseMoveAfter(MouseEventArgs e)
      {
         ParentMDI parent = Gl.MdiParent;
         vdDocument doc = VDctrl.ActiveDocument;
         var cursorPt = doc.CCS_CursorPos();
         double x = cursorPt.x;
         double y = cursorPt.y;
         string coord = doc.lunits.FormatLength(x) + " , " + doc.lunits.FormatLength(y);
         // Polar display needs the parent's setting and more than one active over-all action.
         if (parent != null && parent.DisplayPolarCoord && doc.ActiveLayOut.OverAllActiveActions.Count > 1)
         {
            BaseAction action = doc.ActiveLayOut.OverAllActiveAction;
            // While an action waits for a point of angle type that has a reference point, the
            // display shows distance and angle from that point in user coordinates; for a
            // reference at (0,0) and the cursor at (3,4), the length is 5.
            if (action.WaitingPoint && action.ReferencePoint != null && (action.ValueTypeProp & ValueTypeEnum.TypeAngle) == ValueTypeEnum.TypeAngle)
            {
               gPoint ptRef = doc.World2UserMatrix.Transform(action.ReferencePoint);
               double angle = Globals.GetAngle(ptRef, cursorPt);
               double length = cursorPt.Distance3D(ptRef);
               coord = doc.lunits.FormatLength(length) + "<" + doc.aunits.FormatAngle(angle);
            }
         }
         if (parent != null) parent.CoordDisplay.Text = coord;
      }

      private void VDctrl_GripSelectionModified(object sender, vdLayout layout, vdSelection gripSelection)
      {
         vdDocument document = VDctrl.ActiveDocument;
         // An empty grip selection shows the document itself in the property grid; otherwise the
         // selection is shown.
         if (gripSelection.Count == 0)
            FillPropertyGrid(document);
         else
            FillPropertyGrid(gripSelection);
      }

      private void doc_OnDrawFigure(object sender, vdRender render, ref bool cancel)
      {
         vdDocument doc = VDctrl.ActiveDocument;
         // With hatches already shown globally, the figure draws normally.
         if (doc.GlobalRenderProperties.ShowHatches)
            return;

         vdFigure fig = sender as vdFigure;
         // A matching figure is drawn once with hatches forced on and draw events frozen, and
         // cancel stops the default draw; ShowHatches goes back to false, its value on entry.
         if (IsDuplicateLayerEntity(fig))
         {
            doc.GlobalRenderProperties.ShowHatches = true;
            doc.FreezeEntityDrawEvents.Push(true);
            fig.Draw(render);
            doc.FreezeEntityDrawEvents.Pop();
            cancel = true;
            doc.GlobalRenderProperties.ShowHatches = false;
         }
      }

      private void doc_OnDrawBackground(object sender, vdRender render, ref bool cancel)
      {
         // Renders in Bitmap mode get a white background, and the default background drawing is
         // cancelled.
         if (render.Display == vdRender.DisplayMode.Bitmap)
         {
            render.Clear(System.Drawing.Color.White);
            cancel = true;
         }
      }

      private void doc_onAfterDrawFigure(object sender, vdRender render)
      {
      }

      private void doc_OnDrawFigureHatch(object sender, vdRender render, ref bool cancel)
      {
         DrawDummyPfeiferHakenInSymbollayout(false, sender, render, ref cancel);
      }

      private static void FillPropertyGrid(object obj)
      {
         ParentMDI parent = Gl.MdiParent;
         // Without a parent window, nothing is shown.
         if (parent == null) return;
         parent.EigenschaftenDLG.SelectedObject = obj;
      }

      private void VDctrl_vdMouseDown(MouseEventArgs e, ref bool cancel)
      {
         // Only an unmodified right-click with no command running simulates Enter.
         if (ModifierKeys != Keys.None) return;

         if (e.Button == MouseButtons.Right)
            if (BefehlsnameImVorgangOhneCmd == StringSegment.Empty)
               Gl.MdiParent.SimulateEnter();
      }

      public MiviTroBaseControl BaseControl()
      {
         return VDctrl;
      }

      private void VDctrl_Load(object sender, EventArgs e)
      {

      }

      private void VDctrl_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
      {
         MiviTro.Professional.vdObjects.vdDocument doc = VDctrl.ActiveDocument;
         //Modelleigener Hotkey für Beschriftung, Eigenschaftendialog-Verwaltung
         VdDocumentExts.KeyLDownFuerEigenschaftenDLG = false;
         if (e.KeyCode == System.Windows.Forms.Keys.L) VdDocumentExts.KeyLDownFuerEigenschaftenDLG = true;
         if (e.KeyCode == System.Windows.Forms.Keys.Escape)
         {
            // The grip selection name is built from the layout handle plus the active viewport
            // handle when there is one; the property dialog hides only if no grips remain.
            string GripSelectionVarName = $"VDGRIPSET_{doc.ActiveLayOut.Handle.ToStringValue()}";
            if (doc.ActiveLayOut.ActiveViewPort != null) GripSelectionVarName += doc.ActiveLayOut.ActiveViewPort.Handle.ToStringValue();
            vdSelection gripSelection = doc.ActiveLayOut.Document.Selections.FindName(GripSelectionVarName);
            if (gripSelection == null || gripSelection.Count == 0)
               Gl.MdiParent.EigenschaftenDLG.Visible = false;
         }
         else if ((e.KeyCode == Keys.Space) && (Gl.MdiParent.CommandnameOfLastClickedButton == "domove"))
         {
            AuswahlAmNeuenOrtPlatzieren_NachEntfernung(doc, AuswahlPlatziervorgang.MOVE);
         }
         else if ((e.KeyCode == Keys.Space) && (Gl.MdiParent.CommandnameOfLastClickedButton == "docopy"))
         {
            AuswahlAmNeuenOrtPlatzieren_NachEntfernung(doc, AuswahlPlatziervorgang.COPY);
         }
         else if (e.KeyCode == Keys.Delete)
         {
            // Delete marks each grip-selected primary as deleted and redraws once; an empty
            // selection does nothing.
            vdSelection gripSelection = doc.ActiveLayOut.Document.GetGripSelection();
            if (gripSelection.Count != 0)
            {
               foreach (vdPrimary p in gripSelection)
                  p.Deleted = true;
               doc.Redraw(true);
            }
         }
         return;
      }
      private void VDctrl_MouseEnter(object sender, EventArgs e)
      {
         // Closes the osnap drop-down whenever the cursor enters the drawing control.
         Gl.MdiParent.EinstellungOsnap.DropDown.Close();
      }

      private void AuswahlAmNeuenOrtPlatzieren_NachEntfernung(vdDocument doc, AuswahlPlatziervorgang vorgang)
      {
         Gl.MdiParent.CommandnameOfLastClickedButton = ""; //muss das Enter setzen, denn ohne Space kein erneutes Komando verfügbar
         doc.Prompt(BamSprache.Uebersetzung(1729, "Bestimmte Entfernung dx,dy:"));
         // The entered point is used as a dx,dy offset, not as a position.
         doc.ActionUtility.getUserPoint(out gPoint pt0Distance);
         doc.Prompt(null);
         var (selection, referencePoint) = Gl.VD.AuswaehlenVorTastengesteuerteEingabeumleitung;
         gPoint pt2 = doc.CCS_CursorPos();
         var faktorxNeg = 1; var faktoryNeg = 1;
         // With no stored selection or reference point it returns and leaves the stored tuple
         // alone; a missing distance clears that tuple.
         if (referencePoint == null || selection == null) return;
         // Signs follow the side of the cursor relative to the reference: reference (10,10),
         // cursor (4,12) and distance (3,5) give factors -1 and +1, so pt1 is (7,15).
         if (referencePoint.x > pt2.x) faktorxNeg = -1;
         if (referencePoint.y > pt2.y) faktoryNeg = -1;
         if (pt0Distance == null)
         {
            Gl.VD.AuswaehlenVorTastengesteuerteEingabeumleitung = default;
            return;
         }
         gPoint pt1 = new gPoint(referencePoint.x + faktorxNeg * pt0Distance.x, referencePoint.y + faktoryNeg * pt0Distance.y, 0d);

         // MOVE moves the selection; every other value copies it.
         switch (vorgang)
         {
            case AuswahlPlatziervorgang.MOVE:
               doc.CommandAction.CmdMove(selection, referencePoint, pt1);
               break;
            default:                          //COPY
               doc.CommandAction.CmdCopy(selection, referencePoint, pt1);
               break;
         }

         // Clears the stored selection and simulates Enter once the selection has been placed.
         Gl.VD.AuswaehlenVorTastengesteuerteEingabeumleitung = default;
         Gl.MdiParent.SimulateEnter();
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      [Ermittlung("Name: Layername")]
      internal static bool IsDuplicateLayerEntity(vdFigure fig)
      {
         // Vector64.EqualsAny checks the current phase id against the phase ids in
         // Bamlayerkenner.BaumknotenWoBamRollsymbolSichtbarIst_Zyklus; String_.Starts_EndsWith
         // then tests the layer name against "MELMEREN_" and BAMBlock's string value. Figures
         // without a layer give false.
         if (Vector64.EqualsAny(Vector64.Create(Gl.AktuelleBamlayerphase.Id), Bamlayerkenner.BaumknotenWoBamRollsymbolSichtbarIst_Zyklus) && fig.Layer != null)
            return String_.Starts_EndsWith(fig.Layer.Name.AsSpan(), "MELMEREN_".AsSpan(), Bamlayerkenner.BAMBlock.StringValue.AsSpan());
         return false;
      }

      [MethodImpl(MethodImplOptions.AggressiveInlining)]
      private void DrawDummyPfeiferHakenInSymbollayout(bool dummyPfeiferHakenImLayoutBereitsIntegriert, object sender, vdRender render, ref bool cancel, string blockname = "Pfeifer Hebehaken")
      {
         vdDocument doc = VDctrl.ActiveDocument;
         // Draws only when the flag is true, hatches are globally off and the sender is a
         // vdPolyhatch.
         if (!dummyPfeiferHakenImLayoutBereitsIntegriert || doc.GlobalRenderProperties.ShowHatches || sender is not vdPolyhatch) return;
         // A missing block gives null, which DrawBlockHatches ignores.
         DrawBlockHatches(UnsafeAccess.FindName_(doc.Blocks, blockname), render, ref cancel);
      }

      internal static void DrawBlockHatches(vdBlock block, vdRender render, ref bool cancel)
      {
         if (block == null) return;
         // drawnCount makes the first hatch push the freeze entry once and the end pop it once;
         // cancel is set only if at least one hatch was drawn.
         int drawnCount = 0;
         vdDocument doc = block.Document;
         foreach (object entity in block.Entities)
         {
            if (entity is IvdHatchFigure hatchFigure)
            {
               if (drawnCount == 0)
               {
                  doc.GlobalRenderProperties.ShowHatches = true;
                  doc.FreezeEntityDrawEvents.Push(true);
               }
               (hatchFigure as vdFigure).Draw(render);
               drawnCount++;
            }
         }
         if (drawnCount > 0)
         {
            cancel = true;
            doc.FreezeEntityDrawEvents.Pop();
            doc.GlobalRenderProperties.ShowHatches = false;
         }
      }
   }
}
