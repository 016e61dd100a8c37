using Xunit;
using ZalbeVel.Tests.Melmeren;

namespace ZalbeVel.Tests.ZalbeVel;

/// <summary>The project tree: selecting a node opens its dialog; reloading rebuilds the tree from the files.</summary>
[Collection(nameof(Programmzustand))]
public class ProjektbaumTests
{
    [Fact]
    public void Knoten_oeffnen_ihre_Dialoge_und_Neuladen_baut_den_Baum_aus_den_Dateien() => BefehlTests.ImProgramm(fenster =>
    {
        var baum = fenster.Navigationsbaum;
        baum.SelectedNode = baum.Nodes[0];
        Assert.Same(Gl.ProjectDlg, GenericForm.Aktiv);

        fenster.SyncBaumstruktur.PerformClick();
        var bauteil = Assert.Single(Assert.Single(baum.Nodes.Cast<TreeNode>()).Nodes.Cast<TreeNode>());
        Assert.EndsWith(Bauteil.DateinameXML, bauteil.Tag.ToString());

        baum.SelectedNode = bauteil;
        Assert.Same(Gl.BauteilDlg, GenericForm.Aktiv);
        // The next node of a new component is its first phase.
        fenster.TB_next.PerformClick();
        Assert.Equal((string)Bamlayerkenner.Prep, baum.SelectedNode.Tag.ToString());
    });
}
