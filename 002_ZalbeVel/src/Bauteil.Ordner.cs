using System.Windows.Forms;
using Melmeren;

#nullable disable
namespace ZalbeVel
{
    public sealed partial class Bauteil
    {
        /// <summary>
        /// Renames the folder of the current component to its number <paramref name="bez"/> (the
        /// component folder name), updates the labels in the component and carpet files and points
        /// the open drawing at the new folder, as <see cref="Project.ProjektordnerUmbenennen"/> does for projects.
        /// </summary>
        internal static FileMgmtErrorCode BauteilordnerUmbenennen(string bez, string vollname)
        {
            Bauteil bauteil = Gl.AktuellesBauteil;
            string neuerOrdnername = RemoveInvalidFoldername(bauteil.ErstelleOrdnername(bez, vollname));
            if (String_.IsNullOrEmpty(neuerOrdnername))
            {
                return FileMgmtErrorCode.InvalidInput;
            }
            FileMgmtErrorCode code = bauteil.OrdnernameUmbenennen(neuerOrdnername, Gl.BauteilDlg.filename, out var pfade, true);
            if (code != FileMgmtErrorCode.None)
            {
                return code;
            }
            bauteil.Bez = bez;
            bauteil.Vollname = vollname;
            UpdateBT(neuerOrdnername, pfade.neuordnerpfad, vollname, Gl.AktuellesProjekt.Bez, Gl.AktuellesProjekt.Vollname);
            Gl.AkvivesDocumentPfadAnpassen(pfade.altordnerpfad, pfade.neuordnerpfad);
            return FileMgmtErrorCode.None;
        }

        /// <summary>
        /// Shows the data of a base reinforcement (diameter and spacing) in the title of its layer
        /// node, after the layer name the node was created with.
        /// </summary>
        internal static void GrundbewehrungsknotentitelUpdaten(TreeNode knoten, BamLageGrundbewParams grundbew, MelmerenArten typ)
        {
            knoten.Text = $"{LagenMgr.Seite_leer_RichtStr(grundbew.Lage, typ)} {grundbew}";
        }
    }
}
