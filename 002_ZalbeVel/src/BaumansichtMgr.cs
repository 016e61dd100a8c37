/*
 * Manages the main window's navigation tree, whose depth encodes the node kind: level 0 is a
 * project, level 1 a component, level 2 holds the component's fixed nodes and its layer nodes, and
 * level 3 holds the phase nodes under a layer. Projects and components are built from folders and
 * files on disk, and their Tags carry the file path, while deeper Tags carry layer or phase
 * identifiers. Selection moves by the next/previous methods or by clicks. Each selection passes
 * Event_BeforeSelect, then Event_AfterSelect and InitializeSelectedNode, which save dialog data,
 * read the project or component file and open the matching dialog or CAD phase.
 * BisherAktiverKnoten is state shared by these handlers, compared with each new selection to
 * detect a switch of component or project. Expansion and selection are stored in the registry and
 * restored, and the colouring methods mark phase nodes from stored problem-free stages.
 */
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ZalbeVel;

using Melmeren;
using SuperControls;

using static ZalbeVel.VDrawModellbereich;

[Anwendungskontext($"20.11.2025 15:54 von Tag: DateipfadXML für Project und Bauteil ODER Bamlayerkenner ODER Lage2CharsEN für {nameof(GrundBewDlg)}.")]
#pragma warning disable IDE1006 // Namensstile
public static partial class BaumansichtMgr
#pragma warning restore IDE1006 // Namensstile
{
    /// <summary>
    /// Last node accepted by InitializeSelectedNode, used to tell whether a new selection changed
    /// component or project. Null means nothing is initialized yet, after a reload or after the
    /// last node was removed. Event_AfterSelect then treats the next selection as the initial one,
    /// and InitializeSelectedNode skips its save step.
    /// </summary>
    public static TreeNode? BisherAktiverKnoten;

    // m5 Brauche ich. Nicht löschen!
    [SuppressMessage("Style", "IDE0060:Nicht verwendete Parameter entfernen", Justification = "<Ausstehend>")]
    internal static bool KnotenauswaehlenErzwingen = false; // KnotenMouseClick

    /// <summary>
    /// Registry value stored for an expanded project node. ZustandWiederherstellen compares a
    /// project's stored value for equality with it; it is not tested as a bit.
    /// </summary>
    private const byte KnotenAufzuklappenZustandsbitflag = 1;

    public const string _Planvorbereitung_Betonumriss = "Ph";

    /// <summary>
    /// Layer-0 extended property key holding whether the concrete outline is in order.
    /// UpdateKnotenordnungheitsfarbgebung reads it with default true to colour the outline node,
    /// and GgfUpdateBetonumrissknotenordnungheitsfarbgebung_UndXprop writes it.
    /// </summary>
    public const string BetonumrissOrdnungheit = "Gru.Ph";

    /// <summary>
    /// Same kind of layer-0 property key as above, for the overrollable holes node, the third child
    /// of a component.
    /// </summary>
    public const string UeberrollbetonumrissOrdnungheit = "Uroll.Ph";

    /// <summary>
    /// Resource name under which Knotensymbole finds the image stream in ParentMDI's resources.
    /// </summary>
    internal const string KnotensymboleDatenname = $"NodeImages.{nameof(ImageList.ImageStream)}";

    /// <summary>
    /// True only while RemoveNode removes a node. InitializeSelectedNode then skips saving dialog
    /// data during the selection events that the removal raises.
    /// </summary>
    private static bool DisableSave = false;

    /// <summary>
    /// Yields the kinds of child a root-structure depth can have. Projekt yields the single depth
    /// Bauteil. Bauteil and Lage yield every Baumknotenfolge value of their inclusive range. Any
    /// other depth yields nothing. The union return type lets Projekt answer with a depth while the
    /// others answer with sequence values.
    /// </summary>
    internal static IEnumerable<OneOf.OneOf<Stammstrukturknotentiefe, Baumknotenfolge>> Untergeordnete(this Stammstrukturknotentiefe sk)
    {
        // Depths without a range keep both bounds at Keine. The range loop below runs only when
        // anfang is greater than zero.
        var anfang = Baumknotenfolge.Keine;
        var ende   = Baumknotenfolge.Keine;

        switch (sk)
        {

        // The break leaves anfang at Keine, so no range values follow the single Bauteil depth.
        case Stammstrukturknotentiefe.Projekt      : yield return Stammstrukturknotentiefe.Bauteil;
            break;

        case Stammstrukturknotentiefe.Bauteil      : (anfang, ende) = (Baumknotenfolge.Vorbereitung, Baumknotenfolge.UeberrollbareLoecher);
            break;

        // Phase stages of a layer, from BewFU to Production. PhasenknotenEinfaerben walks the
        // phase nodes with a counter that starts at the same BewFU.
        case Stammstrukturknotentiefe.Lage         : (anfang, ende) = (Baumknotenfolge.BewFU, Baumknotenfolge.Production);
            break;

        }

        if (anfang > 0) {
        // Incrementing an enum steps its underlying integer, so every integer between the bounds
        // is yielded, named or not. For example, bounds 3 and 5 yield 3, 4 and 5.
        for (var       i = anfang; i <= ende; ++i) { yield return i; }}
    }

    #region Properties

    /// <summary>
    /// Expansion bit per slot. Slot 0 is the component's own expanded state, and slot
    /// (int)Lage2CharsEN is the state of each layer node. The bits are ORed into one registry value
    /// per component.
    /// </summary>
    private static Lagencontainer<byte> KnotenAufzuklappenZustandsbitflags { get; } = new Lagencontainer<byte>(0x10, 8, 4, 2, (1, true));

    #endregion

    #region Methods

    /// <summary>
    /// Moves the selection one step forward through the tree. It goes to the first child if there
    /// is one. A project without components starts the new-component command. Otherwise it goes to
    /// the next sibling, and after a layer's last phase it goes to the next layer. At the end of a
    /// component it advances the stored phase and retries.
    /// </summary>
    public static void AufNaechstenKnoten()
    {
        var navigationsbaum = Gl.MdiParent.Navigationsbaum;

        var tn = navigationsbaum.SelectedNode;

        if (tn == null) { Melmeren.MsgBox.Inform($"Error in {nameof(AufNaechstenKnoten)}.{Environment.NewLine}{Melmeren.BamSprache.Uebersetzung(1528, "Knoten")} = null!", Melmeren.BamSprache.Uebersetzung(1841, "Baumansicht")); return; }

        // If the active dialog's numeric combo box holds invalid input, the error is reported
        // there and the selection stays where it is.
        if (!LetzteNumerischeSupercomboVonXmlGenericFormImFocus(tn)) { return; }

        var untgrd = tn.Nodes;

        if (untgrd.Count > 0) { navigationsbaum.SelectedNode = untgrd[0]; return; }

        // A project with no components: the toolbar's new-component handler is called directly,
        // with null sender and arguments.
        if (tn.Level is 0) { Gl.MdiParent.TB_newBt_Click(null, null); return; }

        if (tn.NextNode is { } oschw) { navigationsbaum.SelectedNode = oschw;   return; }

        // Parent is not null here because level 0 has already returned. From the last phase of a
        // layer this jumps to the next layer node.
        if (tn.Parent.NextNode != null && tn.Level == 3) { navigationsbaum.SelectedNode = tn.Parent.NextNode; return; }

        // At phase value 4 there is nothing left to advance in this component, so the user is told
        // to pick the next project.
        var phase = Gl.MdiParent.DefaultEinbauIndex();
        if (phase == 4) { Melmeren.MsgBox.Inform(Melmeren.BamSprache.Uebersetzung(1157, "Wählen Sie das nächste Projekt!"), "TreeView"); return; }

        // Bauteilknoten falls back to the root's first component when the selection is the project
        // itself.
        var knt = Bauteilknoten()!;
        ++phase;
        // Reaching the Prep step creates the layer nodes after the component's fixed nodes. In the
        // retry below, a selected fixed node that had no next sibling now finds the first new
        // layer node as its sibling.
        if (phase == Bamlayerkenner.Prep.Id) { LagenknotenHinzufuegenIm(knt, Gl.AktuellesBauteil.Typ, true); }

        // The advanced phase is written both to the component's XML file (element globs, attribute
        // phase) and to the layer-0 property before the whole search runs again.
        XmlMgr.SchreibAttributInDatei((knt.Tag.ToString()!, "XML"), "globs", "phase", phase.ToString());
        Gl.SetLayer0XPropInt("phase", phase);
        AufNaechstenKnoten();
    }

    /// <summary>
    /// Moves the selection one step back. A component goes to its project, and a first child goes
    /// to its parent. Otherwise it goes to the previous sibling, or to that sibling's last child if
    /// it has children. For example, from a layer whose previous layer has its seven phase nodes,
    /// the selection lands on that layer's Nodes[6].
    /// </summary>
    public static void AufVorherigenKnoten()
    {
        var navigationsbaum = Gl.MdiParent.Navigationsbaum;

        var tn = navigationsbaum.SelectedNode;

        if (tn == null) { Melmeren.MsgBox.Inform($"Error in {nameof(AufVorherigenKnoten)}.{Environment.NewLine}{Melmeren.BamSprache.Uebersetzung(1528, "Knoten")} = null!", Melmeren.BamSprache.Uebersetzung(1841, "Baumansicht")); return; }

        // A project has no predecessor, and here the input check is skipped for it.
        if (tn.Level == 0) { return; }

        if (!LetzteNumerischeSupercomboVonXmlGenericFormImFocus(tn)) { return; }

        var anker = tn.PrevNode;
        // A component always goes back to its project, even when a previous component exists.
        if (tn.Level == 1) { anker = tn.Parent; }
        else if (anker == null) { anker = tn.Parent; }
        else
        { int hierarchieInNiedrigerEbene = anker.Nodes.Count;
          // Descends one level only, so from a component node it never reaches the deepest node of
          // the previous branch.
          if (hierarchieInNiedrigerEbene > 0) { anker = anker.Nodes[hierarchieInNiedrigerEbene - 1]; }
        }
        navigationsbaum.SelectedNode = anker;
    }

    /// <summary>
    /// Returns false and reports the error when the active control of the node's dialog is a
    /// SuperCombo with numeric input that fails its check. The dialog is the project dialog for
    /// level 0, the component dialog for level 1, and the base reinforcement dialog for base layer
    /// nodes. Other nodes and controls return true.
    /// </summary>
    private static bool LetzteNumerischeSupercomboVonXmlGenericFormImFocus(TreeNode tn)
    {
        SuperControls.SuperCombo? sc = null;

        if (tn.Level == 0) { sc = ((ContainerControl)Gl.ProjectDlg).ActiveControl as SuperControls.SuperCombo; } else
            if (tn.Level == 1) { sc = ((ContainerControl)Gl.BauteilDlg).ActiveControl as SuperControls.SuperCombo; } else
                if (IsGrundbewNode(tn)) { sc = ((ContainerControl)Gl.GrundbewDlg).ActiveControl as SuperControls.SuperCombo; }

        // The two values that EingabeIsFehlerhaft outputs go unchanged into the error report,
        // which does not mark the control in red here.
        if (sc != null && sc.Input.IsNumeric() && sc.EingabeIsFehlerhaft(out double ersterWert, out double zweiterWert)) { Control_.EingabefehlerMelden(sc, ersterWert, zweiterWert, false); return false; }
        return true;
    }

    /// <summary>
    /// Matches the node's Tag string against the string form (Item2) of each single reinforcement
    /// layer. A null node gives false, but the Tag must not be null.
    /// </summary>
    public static bool IsGrundbewNode(TreeNode node)
    {
        if (node is null) { return false; }

        var tag = node.Tag.ToString();

        foreach (var tuple in LagenMgr.EinzelBewehrungslagen2CharEN)
        { if (tag == tuple.Item2) { return true; } }

        return false;
    }

    /// <summary>
    /// Same test for a layer kind, compared with Item1 of each entry.
    /// </summary>
    public static bool IsGrundbewNode(Melmeren.Lage2CharsEN nodeTag)
    {
        foreach (var tuple in LagenMgr.EinzelBewehrungslagen2CharEN)
        { if (nodeTag == tuple.Item1) { return true; } }

        return false;
    }

    /// <summary>
    /// True when the Tag string equals one of ten layer identifiers. They are the three fixed
    /// component nodes (Prep, Grundriss, DDB) plus the seven phase identifiers. A null Tag gives
    /// false.
    /// </summary>
    public static bool IsVDnode(TreeNode node)
    {
        if (node.Tag is null) { return false; }

        var tag = node.Tag.ToString();

        return tag == (string)Bamlayerkenner.Prep ||
               tag == (string)Bamlayerkenner.Grundriss ||
               tag == (string)Bamlayerkenner.DDB ||
               tag == (string)Bamlayerkenner.BewF ||
               tag == (string)Bamlayerkenner.NGB ||
               tag == (string)Bamlayerkenner.Creat ||
               tag == (string)Bamlayerkenner.Manual ||
               tag == (string)Bamlayerkenner.RollOut ||
               tag == (string)Bamlayerkenner.Overview ||
               tag == (string)Bamlayerkenner.Production;
    }

    /// <summary>
    /// Converts the Tag string to a Bamlayerkenner and lets LayerMgr decide. A null Tag gives
    /// false.
    /// </summary>
    public static bool IsBauteilUntergeordneteKnoten(TreeNode node)
    { return node.Tag is not null && LayerMgr.IsFuerBauteilUntergeordnetKnoten((Bamlayerkenner)node.Tag.ToString()!); }

    /// <summary>
    /// True for exactly the seven identifiers that LageknotenHinzufuegenIm gives to the phase
    /// children of a layer node.
    /// </summary>
    public static bool IsLagephase(TreeNode node)
    {
        if (node.Tag is null) { return false; }

        var tag = node.Tag.ToString();

        return tag == (string)Bamlayerkenner.BewF ||
               tag == (string)Bamlayerkenner.NGB ||

               tag == (string)Bamlayerkenner.RollOut ||

               tag == (string)Bamlayerkenner.Overview ||
               tag == (string)Bamlayerkenner.Production ||

               tag == (string)Bamlayerkenner.Creat ||
               tag == (string)Bamlayerkenner.Manual;
    }

    /// <summary>
    /// Decided by depth alone: any node at level 3 or deeper counts. A null node gives false.
    /// </summary>
    public static bool IsLageKnoten_(TreeNode node) { return node != null && node.Level > 2; }

    /// <summary>
    /// Removes a node with saving suppressed. If the tree becomes empty, the active form is hidden
    /// and the last node is cleared so the next selection counts as initial. Otherwise the last
    /// node is whatever the tree selected after the removal.
    /// </summary>
    public static void RemoveNode(TreeNode node)
    { var treeview = Gl.MdiParent.Navigationsbaum;
      DisableSave = true;   // treeview.Nodes.Remove() ruft mehrfach AfterSelect() auf!!
      treeview.Nodes.Remove(node);
      DisableSave = false;

      if (treeview.Nodes.Count == 0) { GenericForm.HideActive(); BisherAktiverKnoten = null; }
      else              { BisherAktiverKnoten = treeview.SelectedNode; }
    }
    /// <summary>
    /// Collapses the tree, re-expands projects, components and layers from their registry values,
    /// and reselects the stored node. The status tuple holds project, component, layer and selected
    /// node, in the order ZustandInRegistrySpeichern writes them, and is compared with Tag strings.
    /// </summary>
    public static void ZustandWiederherstellen()
    {
        var treeview = Gl.MdiParent.Navigationsbaum;

        var zuVorOrt = RegMgr.Baumstrukturstatus();

        treeview.CollapseAll();

        // Makes Event_BeforeSelect skip the outline check. That handler clears the flag on its
        // next run, so it covers only the next selection change.
        KnotenauswaehlenErzwingen = true;

        IEnumerator prjkt = treeview.Nodes.GetEnumerator();

        while (prjkt.MoveNext())
        { var projekt = (TreeNode)prjkt.Current;

          var projektempfanger = projekt.Tag.ToString();

          // The project itself was the selected node when the stored selection equals the stored
          // project.
          if (zuVorOrt.Item4 == zuVorOrt.Item1 && zuVorOrt.Item4 == projektempfanger)
          { treeview.SelectedNode = projekt; }

          if (projekt.Nodes.Count > 0)
          {
              // Project expansion is restored only when the stored value equals the flag exactly.
              if (RegMgr.BaumansichtknotenUmklappzustand(projektempfanger!) == KnotenAufzuklappenZustandsbitflag) { projekt.Expand(); }

              IEnumerator bttln = projekt.Nodes.GetEnumerator();

              while (bttln.MoveNext())
              { var bauteil = (TreeNode)bttln.Current;

                var baeuempfanger = bauteil.Tag.ToString();

                var bauteilGewaehlt = baeuempfanger == zuVorOrt.Item2;

                if (zuVorOrt.Item4 == zuVorOrt.Item2 & bauteilGewaehlt)
                { treeview.SelectedNode = bauteil; }

                if (bauteil.Nodes.Count > 0)
                {
                    // One registry value per component holds the component's own bit (slot 0) and
                    // one bit per layer kind.
                    var umklappzustand = RegMgr.BaumansichtknotenUmklappzustand(baeuempfanger!);

                    if (Zahlen_.HasBitFlagOf(umklappzustand, (int)KnotenAufzuklappenZustandsbitflags[0]))
                    { bauteil.Expand(); }

                    IEnumerator lgn = bauteil.Nodes.GetEnumerator();

                    while (lgn.MoveNext())
                    {
                        var lage = (TreeNode)lgn.Current;

                        var lagempfanger = lage.Tag.ToString();

                        // Layer tags are built from the layer kind alone and repeat under every
                        // component, so a layer counts as chosen only inside the chosen component.
                        var lageGewaehlt = bauteilGewaehlt && lagempfanger == zuVorOrt.Item3;

                        var kind = Melmeren.BamLage.GetLage2CharsEN(lagempfanger.AsSpan());
                        // Layers of kind Keine or Alle have no slot, so their expansion is never
                        // restored.
                        if (!BamLage.IsKeineOrAlle(kind) && Zahlen_.HasBitFlagOf(umklappzustand, (int)KnotenAufzuklappenZustandsbitflags[(int)kind]))
                        { lage.Expand(); }

                        if (lageGewaehlt)
                        {
                            // When the stored selection is not the layer itself, the first phase
                            // child with a matching Tag is selected.
                            if (zuVorOrt.Item4 == lagempfanger) { treeview.SelectedNode = lage; }
                            else
                            { IEnumerator phsn = lage.Nodes.GetEnumerator();

                              while (phsn.MoveNext())
                              { TreeNode phase = (TreeNode)phsn.Current;

                                if (phase.Tag.ToString() == zuVorOrt.Item4) { treeview.SelectedNode = phase; break; }
                              }
                            }
                        }
                    }
                }
              }
          }
        }
    }

    /// <summary>
    /// Counterpart of ZustandWiederherstellen. A project stores 0, or the flag if it has children
    /// and is expanded. Each component stores the OR of slot 0 if expanded and the slot of every
    /// expanded layer. For example, an expanded component with one expanded layer stores flags[0] |
    /// flags[(int)kind]. The current selection is saved last.
    /// </summary>
    public static void ZustandInRegistrySpeichern()
    {
        var treeview = Gl.MdiParent.Navigationsbaum;

        for (int i = 0; i < treeview.Nodes.Count; ++i)
        { int zustandsbit = 0;

          TreeNode projekt = treeview.Nodes[i];

          if (projekt.Nodes.Count > 0)
          {
              if (projekt.IsExpanded) { zustandsbit = KnotenAufzuklappenZustandsbitflag; }

              IEnumerator bttln = projekt.Nodes.GetEnumerator();

              while (bttln.MoveNext())
              { var bauteil = (TreeNode)bttln.Current;

                // Reset for each component so that bits of one component do not carry into the
                // next.
                var bauteilZustandsbit = 0;

                if (bauteil.Nodes.Count > 0)
                { if (bauteil.IsExpanded) { bauteilZustandsbit |= KnotenAufzuklappenZustandsbitflags[0]; }

                  IEnumerator lgn = bauteil.Nodes.GetEnumerator();

                  while (lgn.MoveNext())
                  { var lage = (TreeNode)lgn.Current;

                    if (lage.IsExpanded)
                    {
                        var lgKnd = BamLage.GetLage2CharsEN(lage.Tag.ToString().AsSpan());
                        if (!BamLage.IsKeineOrAlle(lgKnd))
                        { bauteilZustandsbit |= KnotenAufzuklappenZustandsbitflags[(int)lgKnd]; }
                    }
                  }
                }
                // Written for every component, so a component without children stores 0.
                RegMgr.BaumansichtknotenUmklappzustandSpeichern(bauteil.Tag.ToString()!, bauteilZustandsbit);
              }
          }
          // Project state is stored after its components, and is 0 when the project has no
          // children.
          RegMgr.BaumansichtknotenUmklappzustandSpeichern(treeview.Nodes[i].Tag.ToString()!, zustandsbit);
        }
        // Each of these may be null, for example when the selection lies above the requested level
        // or nothing is selected.
        RegMgr.SchreibeBaumstrukturstatus(Projektknoten(), Bauteilknoten(), Lageknoten(), SelectedNode());
    }
    /// <summary>
    /// Climbs from the node, or from the current selection by default, to its ancestor at the given
    /// level. The node itself is returned when it is at that level. Null is returned when the node
    /// is shallower or missing. Example: a phase node at level 3 asked for level 1 climbs twice.
    /// </summary>
    public static TreeNode? GetParentNode(int level, TreeNode? node = null)
    { node ??= Gl.MdiParent.Navigationsbaum.SelectedNode;
      if (node == null || node.Level < level) { return null; }
      while (node.Level > level) { node = node.Parent; }
      return node;
    }
    #region Knotensuche

    /// <summary>
    /// Outputs the component node and returns its Tag string, which for component nodes is the XML
    /// file path.
    /// </summary>
    internal static string? BauteilknotenDateipfadXML(out TreeNode? tn) => KnotenDateipfadXML(tn = Bauteilknoten());
    internal static string? KnotenDateipfadXML(TreeNode? tn) => tn?.Tag.ToString();

    public static TreeNode? Projektknoten()
    { return GetParentNode(0); }

    /// <summary>
    /// Component ancestor of the start node. When the start is a project, its first component is
    /// returned, or null if it has none.
    /// </summary>
    public static TreeNode? Bauteilknoten(TreeNode? zielstammessuchanfang = null)
    { var dateipfad = GetParentNode(1, zielstammessuchanfang);

      if (dateipfad != null) { return dateipfad; }

      zielstammessuchanfang ??= Gl.MdiParent.Navigationsbaum.SelectedNode;

      while (zielstammessuchanfang?.Parent != null)
      { zielstammessuchanfang = zielstammessuchanfang.Parent; }

      return zielstammessuchanfang?.FirstNode;
    }

    /// <summary>
    /// Level-2 ancestor. This is a layer node, or one of the component's fixed nodes when such a
    /// node is on the path.
    /// </summary>
    public static TreeNode? Lageknoten() { return GetParentNode(2); }

    /// <summary>
    /// Searches every project for components whose display text equals the current component's node
    /// name. It collects their children into a container indexed by layer kind, so a later child of
    /// the same kind overwrites an earlier one. The child whose kind equals the current layer is
    /// output. The result is null when no such component has children.
    /// </summary>
    internal static Melmeren.Lagen<TreeNode>? Lagenknoten(out TreeNode? standlage)
    {
        var phase = Gl.AktuellesBauteil.Nodename();

        var       zweck  = Melmeren.BamLage.ToLage2CharsEN(LagenMgr.Lage((string?)null));
        TreeNodeCollection wald = Gl.MdiParent.Navigationsbaum.Nodes;

        Melmeren.Lagen<TreeNode>? files = null;
        standlage = null;

        foreach (TreeNode projekt in wald)
        {
            foreach (TreeNode bauteil in projekt.Nodes)
            {
                if (bauteil.Text != phase || bauteil.Nodes.Count == 0) { continue; }

                IEnumerator tnc111 = bauteil.Nodes.GetEnumerator();

                while (tnc111.MoveNext())
                { TreeNode phasenknoten = (TreeNode)tnc111.Current;

                  var zwckknd = Melmeren.BamLage.GetLage2CharsEN(phasenknoten.Tag.ToString().AsSpan());

                  if (zwckknd == zweck) { standlage = phasenknoten; }

                  // Created at the first child, so null in the result means no matching component
                  // was found.
                  files ??= new Melmeren.Lagen<TreeNode>(false);

                  ((Melmeren.Lagencontainer<TreeNode>)files)[(int)zwckknd] = phasenknoten;
                }
            }
        }
        return files;
    }
    #endregion Knotensuche

    public static TreeNode? SelectedNode() => Gl.MdiParent.Navigationsbaum.SelectedNode;

    /// <summary>
    /// Shows a hand cursor on the main window and waits for the next node click, then returns the
    /// clicked node.
    /// </summary>
    [Experimental("_14012025")]
    private static async Task<TreeNode> BenutzerknotenauswahlAsync(object? sender, EventArgs? e)
    {
        TreeView treeView = Gl.MdiParent.Navigationsbaum;
        var ausgemerzter   = Cursor.Current;
        Gl.MdiParent.Cursor= Cursors.Hand;

        var j = await KnotenklickAbwartenAsync();

        _ = treeView.SelectedNode;

        Cursor.Current = ausgemerzter;
        return j;
    }

    /// <summary>
    /// Returns a task that completes with the node of the next mouse click. The handler
    /// unsubscribes before it sets the result, so later clicks cannot complete the source a second
    /// time. Without a click the task stays pending.
    /// </summary>
    internal static Task<TreeNode> KnotenklickAbwartenAsync()
    {
        TaskCompletionSource<TreeNode> anwendersichtlichesKnotenauswahlereignis = new();

        var lehngut = Gl.MdiParent.Navigationsbaum;

        void variableMetode(object? sender, TreeNodeMouseClickEventArgs e)
        { lehngut.NodeMouseClick -= variableMetode;

          anwendersichtlichesKnotenauswahlereignis.SetResult(e.Node);
        }

        lehngut.NodeMouseClick += variableMetode;
        return anwendersichtlichesKnotenauswahlereignis.Task;
    }
    /// <summary>
    /// When true, Event_BeforeSelect lets every selection change pass without checks.
    /// </summary>
    internal static bool BeforeSelecteventDeaktiviert = false;

    /// <summary>
    /// Returns false to block leaving the current node. That happens on a recorded combo box input
    /// error, which also sets Cancel and marks the failing control red. It also happens when a
    /// failed outline check blocks leaving a deeper non-base-layer node; in that case only the
    /// return value signals it.
    /// </summary>
    public static bool Event_BeforeSelect(object? sender, TreeViewCancelEventArgs? e)
    {
        if (BeforeSelecteventDeaktiviert) { return true; }

        if (SuperControls.SuperCombo.EingabefehlerAufgetreten)
        {
            Melmeren.MsgBox.InformError(SprachenMgr.Eingabefehler, null); SuperControls.SuperCombo.ZuletztFehlgeschlagener?.MitRotfarbeMarkieren(); if (e != null) { e.Cancel = true; } return false;
        }

        var rtrn = true;

        // The checks and redraw below may mark the document modified, so the flag is put back
        // below when it was clear before.
        var warGeaendert = Gl.Doc().IsModified;

        // The node tested is the one being left. Projects, components and base layer nodes are not
        // checked.
        if (!KnotenauswaehlenErzwingen && Gl.MdiParent.Navigationsbaum.SelectedNode is TreeNode tn && tn.Level != 0 && tn.Level != 1 && !IsGrundbewNode(tn))
        { if (Gl.AktuellesBauteil.PlanMitTecImport) { return true; }

          // The outline checks use the current phase and layer. When they fail, IFC-sourced
          // components still pass and every other component is blocked.
          if (!Enum_.IsFehlerhaft(CmdFuncsMgr.UmrissChecksOK((Bamlayerkenner)LayerMgr.Bamtecphasename((string?)null), LagenMgr.Lage((string?)null), (false, true, Bool.Gueltig), true)))
          { if (tn.Tag is null) { Gl.Doc().Redraw(true); } }
          else { if (Enum_.IsIFC(Gl.AktuellesBauteil.BewQuelle)) { return true; }

                 rtrn = false; }
        }

        KnotenauswaehlenErzwingen = false;
        if (!warGeaendert) { Gl.Doc().IsModified = false; }
        return rtrn;
    }

    /// <summary>
    /// Handles a selection. It uses the event's node, or the current selection when called without
    /// arguments, sets the current phase from its Tag and initializes the node. On failure the
    /// selection goes back to the last node, which raises selection events again. On the first
    /// initialization the selected node is scrolled into view later through the parent's message
    /// queue.
    /// </summary>
    public static void Event_AfterSelect(object? sender, TreeViewEventArgs? eargs)
    {
        TreeView baum = Gl.MdiParent.Navigationsbaum;

        if (sender is not TreeView) { return; }

        // Read before InitializeSelectedNode replaces the last node.
        var init = BisherAktiverKnoten == null;

        TreeNode newlySelectednode = eargs is null ? baum.SelectedNode! : eargs.Node!;

        Gl.SetCurrentPhase(newlySelectednode.Tag.ToString()!);

        if (InitializeSelectedNode(newlySelectednode) != FileMgmtErrorCode.None) { baum.SelectedNode = BisherAktiverKnoten; }
        else if (init && baum.SelectedNode != null) { Action acto = () => baum.SelectedNode.EnsureVisible(); baum.Parent?.BeginInvoke(acto); }

        if (Gl.Doc() != null) { Gl.MdiParent.CommandLine.PostExecuteCommand("focuscmd"); }
    }

    /// <summary>
    /// Loads the project nodes. A project file path passed at start must be named Project.prj, and
    /// then only its folder is loaded. Otherwise every subfolder of the root folder that passes the
    /// project folder check is loaded. Each Project.prj is read into the shared current project,
    /// and the node name comes from its Bez and Vollname. A busy window is shown while loading.
    /// </summary>
    public static void ProjektbaeumeAufbauen()
    {
        if (!Directory.Exists(PreSettings.Stammordnerpfad))
        { Melmeren.MsgBox.Stop(SprachenMgr.Uebersetze("Root-Verzeichnis existiert nicht!"),
                             SprachenMgr.Uebersetze("Voreinstellungen korrigieren!")); return; }

        List<string> workspaceFound;
        if (BamTypesExt.GueltigZugewiesen_<string>(ref Gl.MdiParent.ZumStartenDoppelklickterProjektdateipfad, (string?)null))
        { if (!Dateiendungen.Equals(Path.GetFileName(BamTypesExt.AsSpan(ref Gl.MdiParent.ZumStartenDoppelklickterProjektdateipfad)), "Project.prj".AsSpan(), false))
          { Melmeren.MsgBox.Stop($"{Melmeren.BamSprache.Uebersetzung(1402, "Projektdatei")} {Melmeren.BamSprache.Uebersetzung(379, "Name")} :{Melmeren.BamSprache.Uebersetzung(1180, "Ungültiger Wert!")}", Melmeren.BamSprache.Uebersetzung(1164, "Projektdatei öffnen")); return; }
          workspaceFound = [Path.GetDirectoryName((string)Gl.MdiParent.ZumStartenDoppelklickterProjektdateipfad)!];
          WinExplorer.OneDriveSpeicherortAbraten(workspaceFound[0], null);
        }
        else
        { workspaceFound = Directory.EnumerateDirectories(PreSettings.Stammordnerpfad).ToList(); CollectionExts.RemoveWhere(workspaceFound, v => !Project.IsGueltigerProjektordner(v, false)); }

        if (!CollectionExts.IsNullOrEmpty((IList<string>)workspaceFound))
        {
            using Melmeren.AnzeigefensterMehrwegwrapper mehrwegwrapper = new(Gl.Besetztstatusfenster, $"{nameof(ZalbeVel)} Loading Projects...", false, Bool.Gueltig);
            foreach (string projektordnerpfad in workspaceFound)
            {
                var projektdateipfad = Path.Combine(projektordnerpfad, "Project.prj");

                var errorandfile = Gl.AktuellesProjekt.ReadFile(projektdateipfad);
                FileMgmtErrorCode      err = errorandfile.Item1;
                var doc = errorandfile.Item2;

                // Version check only for the project given at start, and only when reading
                // succeeded.
                if (err == FileMgmtErrorCode.None && BamTypesExt.GueltigZugewiesen_<string>(ref Gl.MdiParent.ZumStartenDoppelklickterProjektdateipfad, (string?)null)) { Project.CadVersionCheckOk(doc!); }

                var       zielpfad = Gl.AktuellesProjekt.ErstelleOrdnername(Gl.AktuellesProjekt.Bez, Gl.AktuellesProjekt.Vollname);
                // Each folder has its own try, so one faulty project is reported and the rest
                // still load.
                try        { AddProjectNode(projektdateipfad, zielpfad, false, projektordnerpfad); }
                catch (Exception e) { Melmeren.MsgBox.InformError(e.Message + Melmeren.String_.NewLine_x2 + projektordnerpfad + Melmeren.String_.NewLine_x2 + zielpfad, nameof(ProjektbaeumeAufbauen)); }
            }
        }
    }

    /// <summary>
    /// Adds a component node with image 1, tagged with its XML path. It gets three fixed children
    /// (preparation, outline and holes, overrollable holes), plus layer nodes once the component's
    /// written phase has reached the Prep step. The update bracket repaints the tree once, and an
    /// optional selection happens inside it.
    /// </summary>
    public static TreeNode BauteilknotenHinzufuegenIm(TreeNode projekt, Bauteil bt, bool selectnode)
    {

        TreeView treeView = Gl.MdiParent.Navigationsbaum;

        var newBauteileknotenpfad = bt.DateipfadXML();

        treeView.BeginUpdate();

        TreeNode bauteil = new(bt.Nodename(), 1, 1) { Tag = newBauteileknotenpfad, ToolTipText = newBauteileknotenpfad };

        projekt.Nodes.Add(bauteil);

        // Einfügen der Vorbereitungsphase
        TreeNode prep = new(Melmeren.BamSprache.Uebersetzung(1031, "Planvorbereitung"), 2, 2) { Tag = Bamlayerkenner.Prep };
        bauteil.Nodes.Add(prep);

        // Einfügen der Grundrissphase
        TreeNode grd = new(Melmeren.BamSprache.Uebersetzung(1373, "Plattenumriss und Löcher"), 3, 3) { Tag = Bamlayerkenner.Grundriss };
        bauteil.Nodes.Add(grd);

        // Einfügen der Überrollbarkeitsphase
        TreeNode überrollbareLöcherBetonumrissähnliche = new(Melmeren.BamSprache.Uebersetzung(1001, "Überrollbare Löcher"), 4, 4) { Tag = Bamlayerkenner.DDB };
        bauteil.Nodes.Add(überrollbareLöcherBetonumrissähnliche);

        if (bt.DateiSchreibPhase >= Bamlayerkenner.Prep.Id) { LagenknotenHinzufuegenIm(bauteil, bt.Typ, false); }

        if (selectnode) { treeView.SelectedNode = bauteil; }

        treeView.EndUpdate();

        return bauteil;
    }

    /// <summary>
    /// Appends one layer node per single reinforcement layer, in reverse list order, so a list [A,
    /// B] appears as B then A. With setzeBisherigePhase, each layer's last problem-free stage is
    /// set over the range UeberrollbareLoecher to Production.
    /// </summary>
    private static void LagenknotenHinzufuegenIm(TreeNode bauteil, Melmeren.MelmerenArten typ, bool setzeBisherigePhase = false)
    {
        foreach (var tuple in ((IEnumerable<(Lage2CharsEN, string)>)LagenMgr.EinzelBewehrungslagen2CharEN).Reverse())
        {
            var kind = tuple.Item1;

            LageknotenHinzufuegenIm(bauteil, kind, typ);
            if (setzeBisherigePhase) { Gl.SetzeZuletztProblemfreieStufe(BamLage.ToLageDE(kind), Baumknotenfolge.UeberrollbareLoecher, Baumknotenfolge.Production, true); }
        }
    }

    public static void LageknotenHinzufuegenIm(TreeNode bauteil, Melmeren.Lage2CharsEN nodeTag, MelmerenArten typ)
    {
        // The image index is offset by the layer kind, so a kind with value 2 uses image 8.
        var       symbol = 6 + (int)nodeTag;
        // The Tag is the kind's string form, from which GetLage2CharsEN later recovers the kind.
        var       tn  = new TreeNode(LagenMgr.Seite_leer_RichtStr(nodeTag, typ), symbol, symbol) { Tag = BamLage.ToStr(nodeTag, default) };
        bauteil.Nodes.Add(tn);

        // The seven phase children must stay in this order. PhasenknotenEinfaerben colours them by
        // position with a stage counter starting at BewFU, so reordering or inserting a child
        // shifts which stage each node is coloured as.
        tn.Nodes.Add(new TreeNode(Melmeren.BamSprache.Uebersetzung(922, "Bewehrungsfeldumriss"), 11, 11) { Tag = Bamlayerkenner.BewF });

        // Einfügen der Nichtgrundbewehrung
        tn.Nodes.Add(new TreeNode(SprachenMgr.Nichtgrundbewehrung                  , 13, 13) { Tag = Bamlayerkenner.NGB  });

        // Einfügen der Erstellung
        tn.Nodes.Add(new TreeNode(Melmeren.BamSprache.Uebersetzung(1614, "Generierung")                , 14, 14) { Tag = Bamlayerkenner.Creat  });

        // Einfügen der manuellen Nachbearbeitung
        tn.Nodes.Add(new TreeNode(Melmeren.BamSprache.Uebersetzung(1183, "Manuelle Nachbearbeitung") , 18, 18) { Tag = Bamlayerkenner.Manual });

        // Einfügen Ausgabe Rolloutplan
        tn.Nodes.Add(new TreeNode(Melmeren.BamSprache.Uebersetzung(1184, "Ausgabe Rolloutplan")       , 15, 15) { Tag = Bamlayerkenner.RollOut });

        // Einfügen Ausgabe Übersichtsplan
        tn.Nodes.Add(new TreeNode(Melmeren.BamSprache.Uebersetzung(1185, "Ausgabe Übersichtsplan")    , 15, 15) { Tag = Bamlayerkenner.Overview });

        // Einfügen Ausgabe Fertigungspläne
        tn.Nodes.Add(new TreeNode(Melmeren.BamSprache.Uebersetzung(1186, "Ausgabe Fertigungspläne") , 15, 15) { Tag = Bamlayerkenner.Production });
    }

    /// <summary>
    /// Fügt im Navigationsbaum den Knoten des übergebenen Projekts hinzu.
    /// </summary>
    public static TreeNode AddProjectNode(string          projektdateipfad     , string projektname, bool selectnode = false, string? projektordnerpfad = null)
    { TreeView treeView            = Gl.MdiParent.Navigationsbaum;
      // Adds a project node with image 0, tagged with the project file path, and can select it.
      // When a folder is given, its component files are added after the update bracket.
      treeView.BeginUpdate();
      var toplevelPath = new TreeNode(projektname) { Tag = projektdateipfad, ToolTipText = projektdateipfad, ImageIndex = 0 };
      treeView.Nodes.Add(toplevelPath);

      if (selectnode) { treeView.SelectedNode = toplevelPath; }
      treeView.EndUpdate();

      if (projektordnerpfad is { } pod) { BauteilknotenAusOrdnerHinzufuegen(toplevelPath, pod, Bool.Inkonsequent, "*.xbt"); }
      return                                   toplevelPath;
    }

    /// <summary>
    /// Finds the component files in the folder. When any are found and the flag counts as true, the
    /// project's existing children are removed first. Each file is read into one reused Bauteil
    /// object, and its node takes the path and name at the moment it is added.
    /// </summary>
    internal static void BauteilknotenAusOrdnerHinzufuegen(TreeNode projekt, string projektordnerpfad, Bool bestandknotenEntfernen = Bool.Inkonsequent, [ConstantExpected] string suchmusterBauteildateien = "*.xbt")
    {
        var bauteildateien = Bauteil.SucheBauteildateien(projektordnerpfad, suchmusterBauteildateien);

        if (!CollectionExts.IsNullOrEmpty((IList<string>)bauteildateien) && Logikstatus_.IsTrue(bestandknotenEntfernen)) { projekt.Nodes.Clear(); }

        var bauteil = new Bauteil();
        foreach (var bauteildatei in bauteildateien)
        { bauteil.ReadFile(bauteildatei);
          BauteilknotenHinzufuegenIm(projekt, bauteil, false); }
    }

    /// <summary>
    /// Rebuilds the tree from disk. Clearing the last node means the following selection saves
    /// nothing and counts as initial. The first project is then selected, which runs the selection
    /// handlers, or the active form is hidden when no project exists.
    /// </summary>
    public static void BaumstrukturNeuladen()
    { TreeView treeView = Gl.MdiParent.Navigationsbaum;

      treeView.BeginUpdate();
      treeView.Nodes.Clear();
      BisherAktiverKnoten = null;
      ProjektbaeumeAufbauen();
      treeView.EndUpdate();
      if (treeView.Nodes.Count != 0) { treeView.SelectedNode = treeView.Nodes[0]; }
      else { GenericForm.HideActive(); }
    }

    private static TreeNode GetRootNode(TreeNode treeNode)
    { while      (treeNode.Parent != null) 
      {                treeNode = treeNode.Parent; }

      return treeNode;
    }

    /// <summary>
    /// Applies a new selection in order. First it saves pending dialog data, if any, while noting a
    /// change of component or project. It then records the node as the last one, reads the project
    /// or component file when needed, and opens the dialog or CAD phase for the node's level. Only
    /// a missing file, or a failed or non-None save, returns an error code; everything else returns
    /// None.
    /// </summary>
    public static FileMgmtErrorCode InitializeSelectedNode(TreeNode newlySelectednode)
    {
        TreeView treeView                  = Gl.MdiParent.Navigationsbaum;

        var bauteilGewechselt = false;
        var projektGewechselt = false;

        // Only a definite true from HasActiveChanged enters the save branch; an unknown state
        // counts as no change.
        var tristate = Logikstatus_.ToBool3states(GenericForm.HasActiveChanged(), Bool3states.Indeterminiert);

        if (Logikstatus_.IsTrue(tristate) && !DisableSave && BisherAktiverKnoten != null)
        { var umleitung = false;

          // Sind wir auf ein anderes Bauteil gewechselt?
          TreeNode? root1  = Bauteilknoten(BisherAktiverKnoten);
          TreeNode? root2  = Bauteilknoten(newlySelectednode);

          if (root1 != root2)
          {
              umleitung = true; bauteilGewechselt = true;

              Gl.MassentabellenImFokusCAD = false;   // wenn schließbares Fenster im aktuelles Bauteil geöffnet ist und Nutzer zu anderem Bauteil wechselt
          }

          // Sind wir auf ein anderes Projekt gewechselt?
          TreeNode? projekt  = Projektknoten();
          // Compares with the project of the tree's current selection, not with that of the node
          // passed in.
          projektGewechselt  = !ReferenceEquals(GetRootNode(BisherAktiverKnoten), projekt);

          var gleicherKontext = BisherAktiverKnoten == null || BisherAktiverKnoten.Level >= 2 || !(projektGewechselt | bauteilGewechselt);

          // A change of component passes Falsch, otherwise Indeterminiert.
          var tr = Sicherungsmgr.Dialogdatenspeichern(tristate, gleicherKontext, umleitung ? Bool3states.Falsch : Bool3states.Indeterminiert);
          if (tr == FileMgmtErrorCode.FileSaveError)
          { if (GenericForm.Aktiv.DateipfadXML is { } df)
                Melmeren.MsgBox.InformError(Melmeren.BamSprache.Uebersetzung(1187, df) + Environment.NewLine + Melmeren.BamSprache.Uebersetzung(1799, "..."), null);
            // After a failed save, the tree is rebuilt, which also resets the last node.
            BaumstrukturNeuladen();

            return tr;
          }
          if (tr != FileMgmtErrorCode.None)
          { return tr; }
        }
        else
        { bauteilGewechselt = BisherAktiverKnoten == null || Bauteilknoten(BisherAktiverKnoten) != Bauteilknoten(newlySelectednode);
          projektGewechselt = BisherAktiverKnoten == null || GetRootNode(BisherAktiverKnoten) != GetRootNode(newlySelectednode);
        }

        // Forces the component file to be read when no global component or folder path is loaded.
        bauteilGewechselt |= Melmeren.BamGlo.Bauteil == null || Melmeren.BamGlo.Bauteil.OrdnerPfad == null;

        // Set before the file reads below; a missing component file puts the previous node back.
        var vorherigerKnoten = BisherAktiverKnoten;
        BisherAktiverKnoten = newlySelectednode;    // Nach erfolgter Aktualisierung cachen

        var teppich = false;

        if (newlySelectednode.Level == 0)
        {
            var projektdateipfad = newlySelectednode.Tag.ToString()!;
            // Only FileNotFound stops here; other read results go on.
            if (Gl.AktuellesProjekt.ReadFile(projektdateipfad).Item1 == FileMgmtErrorCode.FileNotFound)
            { Melmeren.MsgBox.InformError(Melmeren.BamSprache.Uebersetzung(1188, projektdateipfad), null);
              BaumstrukturNeuladen();
              return FileMgmtErrorCode.FileNotFound;
            }
            Gl.UpdateBamGlo(projektGewechselt, bauteilGewechselt, false, Bool.Gueltig, false);

            Gl.ProjectDlg.SetzeAktiv(Gl.AktuellesProjekt.DateipfadXML(), Lage2CharsEN.Keine);
            Gl.MdiParent.SymbolleistenAufSichtbarkeitUmschalten(Schaltzustand.Aus, false, Bamlayerkenner.N21);
            return FileMgmtErrorCode.None;
        }

        Gl.CurrProjektGgfNeuLesen(newlySelectednode);

        var istBauteilknoten = newlySelectednode.Level == 1;

        if (istBauteilknoten | bauteilGewechselt)
        {
            var bauteilpfad = !istBauteilknoten ? Bauteilknoten(newlySelectednode)!.Tag.ToString()! : newlySelectednode.Tag.ToString()!;
            if (Gl.AktuellesBauteil.ReadFile(bauteilpfad).Item1 == FileMgmtErrorCode.FileNotFound)
            {   Melmeren.MsgBox.InformError(Melmeren.BamSprache.Uebersetzung(1158, bauteilpfad), null);
                BisherAktiverKnoten = vorherigerKnoten;
                // Removes the node whose component file is missing from the tree.
                treeView.Nodes.Remove(newlySelectednode);
                return FileMgmtErrorCode.FileNotFound;
            }

            Gl.UpdateBamGlo(projektGewechselt, bauteilGewechselt, true, Bool.Inkonsequent, false);

            Gl.BauteilDlg.SetzeAktiv(Gl.AktuellesBauteil.DateipfadXML(), Lage2CharsEN.Keine);
            Gl.MdiParent.SymbolleistenAufSichtbarkeitUmschalten(Schaltzustand.Aus, false, Bamlayerkenner.N22);

            // A component node is done here; deeper nodes go on with the component now loaded.
            if (istBauteilknoten) { return FileMgmtErrorCode.None; }
        }

        var dokument  = Gl.Doc();
        bool warGeaendert = dokument.IsModified;
        // When the Tag does not convert to a non-empty layer identifier, it is read as a layer
        // kind instead.
        var layerkenner = (Bamlayerkenner)newlySelectednode.Tag.ToString()!;
        var knotenart = !LayerMgr.IsNullOrEmpty(layerkenner)
                      ? OneOf.OneOf<Bamlayerkenner, Lage2CharsEN>.FromT0(layerkenner)
                      : OneOf.OneOf<Bamlayerkenner, Lage2CharsEN>.FromT1(BamLage.GetLage2CharsEN(layerkenner.StringValue.AsSpan()));

        if (newlySelectednode.Level == 2)
        {
            // A fixed component node that LayerMgr accepts opens its CAD phase without a layer.
            if (knotenart.TryPickT0(out var phase, out _) && LayerMgr.IsFuerBauteilUntergeordnetKnoten(phase))
            {
                Gl.VD.SetzeAktiv(null, Lage2CharsEN.Keine);
                Gl.MdiParent.SymbolleistenAufSichtbarkeitUmschalten(Schaltzustand.Ein, false, Bamlayerkenner.N23);

                Gl.MdiParent.CommandLine.SelectDocument(dokument);
                CmdFuncsMgr.OpenCAD(phase, Lage2CharsEN.Keine, false);
            }
            else if (IsVDnode(newlySelectednode))
            {
                Gl.MdiParent.SymbolleistenAufSichtbarkeitUmschalten(Schaltzustand.Ein, false, default);
            }
            else
            { if (knotenart.TryPickT1(out var lage, out _) && IsGrundbewNode(lage))
              { Gl.MdiParent.SymbolleistenAufSichtbarkeitUmschalten(Schaltzustand.Aus, false, Bamlayerkenner.N23);
                // The parent of a level-2 layer node is its component, whose path opens the base
                // reinforcement dialog.
                TreeNode bauteil = newlySelectednode.Parent;
                Gl.GrundbewDlg.SetzeLage(lage);

                Gl.GrundbewDlg.SetzeAktiv(bauteil.Tag.ToString()!, lage);
              }
           }
        }
        else if (newlySelectednode.Level == 3)
        {
            // Phase nodes open CAD for the phase in the parent layer's kind. Keine or Alle become
            // LageDE.Alle.
            Gl.VD.SetzeAktiv(null, Lage2CharsEN.Keine); Gl.MassentabellenImFokusCAD = false;
            teppich = knotenart.TryPickT0(out var nodeTag, out _) && LayerMgr.IsTeppicherstellungsBaumknoten(nodeTag);
            Gl.MdiParent.SymbolleistenAufSichtbarkeitUmschalten(Schaltzustand.Ein, false, default);
            Gl.MdiParent.CommandLine.SelectDocument(dokument);
            var lagekind = BamLage.GetLage2CharsEN(newlySelectednode.Parent.Tag.ToString().AsSpan());
            CmdFuncsMgr.OpenCAD(nodeTag, lagekind, false);
            var     aam = BamLage.IsKeineOrAlle(lagekind) ? LageDE.Alle : BamLage.ToLageDE(lagekind);
            var lagelayerkenner = new Lagelayerkenner<LageDE>(aam, BamLage.ToString(aam, Zeichenfolge.Empty), nodeTag);
            // The display call may return no on/off state. For RollOut the state then comes from
            // LagenMgr, and On switches the transverse objects.
            var querrichtung = Gl.MdiParent.ZweiOrthoBewehrungslagenAnzeigemodusDarstellen(in lagelayerkenner, (Melmeren.Vorgangssteuerung)1);
            if      (nodeTag == Bamlayerkenner.NGB )
                    { NGBDlg.Event_NodeSelected_NGB(aam); }
            else if (nodeTag == Bamlayerkenner.BewF) { Gl.MdiParent.bewFUmrErstellen.Enabled = Logikstatus_.ToBool(GrundBewDlg.SteuerelementenInteraktionsbereitschaft(Gl.AktuellesBauteil.BewQuelle, Gl.AktuellesBauteil.LageKopieren[aam])); }
            else if (nodeTag == Bamlayerkenner.RollOut)
            { if (!querrichtung.HasValue) { querrichtung = LagenMgr.QuerrichtungsBewehrungsobjekteIsEingeschaltet(aam, default) ? Melmeren.Schaltzustand.Ein : Melmeren.Schaltzustand.Aus; }
              if (querrichtung.Value == Melmeren.Schaltzustand.Ein)
              { CmdFuncsMgr.QuerrichtungBewehrungsobjekteSchalten(dokument, Bool.Inkonsequent, true, null); } }
        }

        // Projects and components return earlier, so only level-2 and level-3 nodes change the
        // switch's visibility.
        if (teppich) { CmdFuncsMgr.TeppichbewehrungsblockSichtbarkeitstasteUmschalten(); }
        Gl.MdiParent.TeppichbewehrungsblockSichtbarkeitsschalter.Visible = teppich;

        // Opening CAD must not leave an unchanged document marked modified.
        if (!warGeaendert) { dokument.IsModified = false; }
        return FileMgmtErrorCode.None;
    }

    /// <summary>
    /// True for two distinct node objects with equal Tag strings, such as layer nodes of the same
    /// kind under two components.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool SindUnterschiedlicheInstanzenGleichesKnotens(TreeNode knoten, TreeNode _knoten)
    { return !ReferenceEquals(knoten, _knoten) && knoten.Tag.ToString() == _knoten.Tag.ToString(); }

    #region Nodeimages

    /// <summary>
    /// Each call builds a new ImageList from ParentMDI's resources. The image indices used above
    /// refer to it.
    /// </summary>
    public static ImageList Knotensymbole()
    { var image = (ImageListStreamer)new ComponentResourceManager(typeof(ParentMDI)).GetObject(KnotensymboleDatenname)!;
      return new ImageList { ImageStream = image };
    }
    #endregion

    /// <summary>
    /// Writes the outline flag, or with Gueltig the overrollable flag, only when it differs from
    /// the stored value (default true), and then recolours. The LageDE.Keine passed never equals a
    /// layer in the loop, since those must differ from Keine.
    /// </summary>
    public static void GgfUpdateBetonumrissknotenordnungheitsfarbgebung_UndXprop(bool umrissInOrdnung, Bool fuerUeberollbareLoecher)
    { var clr =  fuerUeberollbareLoecher == Bool.Gueltig ? UeberrollbetonumrissOrdnungheit : BetonumrissOrdnungheit;
      if (Gl.GetLayer0XPropBool(clr, true) != umrissInOrdnung)
      { Gl.SetLayer0XPropBool(clr, umrissInOrdnung); UpdateKnotenordnungheitsfarbgebung(LageDE.Keine); }
    }

    /// <param name="upzudatender">Kann ein neu anzuzeigender Zweck (<see cref="Melmeren.LageDE"/>) oder eine Spezialfunktionen ermittelnde Bitfahne (<see cref="Melmeren.EnumflagAll"/>) sein.</param>
    public static void UpdateKnotenordnungheitsfarbgebung(OneOf.OneOf<Melmeren.LageDE, Melmeren.EnumflagAll> upzudatender)
    {
        Color warnung  = Color.RosyBrown;
        Color fehler   = Color.Red;

        Color standard = Gl.MdiParent.ForeColor;

        var root = Bauteilknoten();
        if (root is null) { Melmeren.MsgBox.Inform(Melmeren.BamSprache.Uebersetzung(1528, "Knoten") + " = null!", Melmeren.BamSprache.Uebersetzung(1841, "Baumansicht")); return; }

        var grundriss            = root.FirstNode!.NextNode!;
        var ueberrollbareLoecher = grundriss.NextNode!;
        TreeNode? aNode          = ueberrollbareLoecher;

        grundriss.ForeColor            = Gl.GetLayer0XPropBool(BetonumrissOrdnungheit, true) ? standard : fehler;
        ueberrollbareLoecher.ForeColor = Gl.GetLayer0XPropBool(UeberrollbetonumrissOrdnungheit, true) ? standard : fehler;

        var teppich = LayerMgr.IsTeppicherstellungsBaumknoten(Gl.AktuelleBamlayerphase);

        // A flag value instead of a layer leaves the chosen layer at Keine, so the flag alone
        // decides.
        if (!Itemsgruppen.TryPickT0(upzudatender, out var ausgewaehlteLage, out var bitfahne)) { ausgewaehlteLage = LageDE.Keine; }

        while ((aNode = aNode.NextNode) != null)
        {
            var lage = LagenMgr.LageAusLage2CharEN(aNode.Tag.ToString().AsSpan());
            if (lage != LageDE.Keine && (lage == ausgewaehlteLage || bitfahne.HasValue))
            {
                var (zuletztFehlerfreieStufe, zuletztWarnungsfreieStufe) = Gl.Layer0XZuletztProblemfreieBaumknotenstufe(lage, 10);
                // Stages after the last error-free one are red only in a carpet phase; otherwise
                // they get the warning colour.
                var lagefehler = teppich ? fehler : warnung;

                PhasenknotenEinfaerben(aNode.FirstNode, lage, zuletztFehlerfreieStufe, in standard, in warnung, in lagefehler, zuletztWarnungsfreieStufe);
            }
        }
    }

    /// <summary>
    /// Walks the phase siblings from the BewF node with a stage starting at BewFU. Example:
    /// error-free stage BewFU+2 and warning-free stage BewFU+1 give two default nodes, then one
    /// warning node, then error colour for the rest. The NGB node stays default when the component
    /// has no NGB for this layer.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static void PhasenknotenEinfaerben(TreeNode bewFU, Melmeren.LageDE lage, Baumknotenfolge zuletztFehlerfreieStufe, in Color default_, in Color warnung, in Color fehler, Baumknotenfolge zuletztWarnungsfreieStufe)
    {
        var stufe  = Baumknotenfolge.BewFU;
        var hatNGB = Melmeren.BamGlo.Bauteil.NGB.AnzahlNGB((int)lage) > 0;
        TreeNode? knoten = bewFU;

        while (knoten != null)
        {
            var farbe = default_;
            if (stufe > zuletztFehlerfreieStufe)
            { if ((int)stufe != Bamlayerkenner.NGB.Id | hatNGB) { farbe = fehler; } }
            else if (stufe > zuletztWarnungsfreieStufe) { farbe = warnung; }

            knoten.ForeColor = farbe;
            knoten = knoten.NextNode;
            ++stufe;
        }
    }

    #endregion
}
