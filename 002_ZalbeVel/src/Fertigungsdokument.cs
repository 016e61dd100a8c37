/*
 * Groups drawing resources and manufacturability results for the items drawn here.
 * Teppichgrafikkonturstile takes from one vdDocument a bold Arial text style, which it creates if
 * missing, and two line types looked up by name, and it carries a fixed band lineweight.
 * TeppicheProbleme collects the outcome of a check: affected item numbers, status stages, per-bar
 * messages and designations of overlong items, with translated status strings shared by all
 * instances.
 */
using Melmeren;
using RebarGroup;
using SharedVDraw;
using System.Collections.Generic;
using System.Windows.Forms;
using MiviTro.Geometry;
using MiviTro.Professional.ActionCollectionSpace;
using MiviTro.Professional.Actions;
using MiviTro.Professional.Components;
using MiviTro.Professional.Constants;
using MiviTro.Professional.CustomObjects;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;

namespace ZalbeVel
{
    /// <summary>
    /// As a ref struct it can live only on the stack, so it cannot be stored in a class field,
    /// boxed or captured by a lambda.
    /// </summary>
    internal ref struct Teppichgrafikkonturstile
    {
        internal vdTextstyle Textstil;
        internal vdLineType LinientypBandStillegung, LinientypErstesAuszurollendenStabs;

        /// <summary>
        /// Hilfsfunktion zur Erstellung
        /// </summary>
        internal Teppichgrafikkonturstile(vdDocument doc)
        {
            Textstil = TextstilBereitstellenIm(doc);
            // Both line types are only looked up by name, never added, unlike the text style
            // above.
            LinientypBandStillegung = doc.LineTypes.FindName_("DOT0");
            LinientypErstesAuszurollendenStabs = doc.LineTypes.FindName_("Dashed");
        }

        /// <summary>
        /// Get-or-create: a second call on the same document finds the style added by the first, so
        /// no duplicate entry appears. Font file and height 1 are set only on creation, so an
        /// existing style keeps its own settings.
        /// </summary>
        internal static vdTextstyle TextstilBereitstellenIm(vdDocument ziel)
        {
            vdTextstyle Textstil;

            Textstil = ziel.TextStyles.FindName_("ARIAL_bold");
            if (Textstil == null)
            {
                Textstil = ziel.TextStyles.Add("ARIAL_bold");
                Textstil.FontFile = "ARIAL";
                Textstil.Height = 1;
            }

            return Textstil;
        }

        public const VdConstLineWeight Bandlinienstaerke = VdConstLineWeight.LW_50;
    }

    internal sealed class TeppicheProbleme
    {
        /// <summary>
        /// Each initializer runs once, on first use of the class, and later reads return the stored
        /// string; each passes a numeric key and a German default text to BamSprache.Uebersetzung.
        /// </summary>
        internal static string ElementHerstellbarStr { get; }
        = Melmeren.BamSprache.Uebersetzung(303, "Element herstellbar!");
        internal static string ElementNixHerstellbarStr { get; }
        = Melmeren.BamSprache.Uebersetzung(302, "Element nicht herstellbar!");
        private static string NixHerstellbarStr { get; }
        = Melmeren.BamSprache.Uebersetzung(266, "Fehler! Elemente sind NICHT HERSTELLBAR!");
        private static string HerstellbarStr { get; }
        = Melmeren.BamSprache.Uebersetzung(267, "Elemente sind HERSTELLBAR!");

        internal string LfdNrnBettrofenerTeps;
        internal List<Melmeren.Angelegenheitstand> Stufen;
        /// <summary>
        /// The element names differ from those of the second constructor's parameter. C# ignores
        /// tuple names for type identity, so the assignment compiles and this field's names apply.
        /// </summary>
        internal List<(ushort BarIDx, bool EsIstEinLoch, string BezeichnungCH)> Fallmeldungen;
        internal string UeberlangeTeppiche_BezeichnungsChSV;
        private readonly bool Imperialeinheiten;

        internal const string BezeichnungskombiTrenner = ", ";

        /// <summary>
        /// Starts with empty lists and empty strings rather than null, so callers can append at
        /// once.
        /// </summary>
        public TeppicheProbleme(bool imperialeinheiten)
        {
            LfdNrnBettrofenerTeps = string.Empty;
            Stufen = [];
            Imperialeinheiten = imperialeinheiten;
            Fallmeldungen = [];
            UeberlangeTeppiche_BezeichnungsChSV = string.Empty;
        }

        /// <summary>
        /// Stores the given lists by reference and does no null checks, so later changes made
        /// through the caller's lists show up here.
        /// </summary>
        public TeppicheProbleme(
            bool imperialeinheiten,
            string lfdNrnBettrofenerTeps,
            List<Melmeren.Angelegenheitstand> stufen,
            List<(ushort BarIdx, bool EsIstEinLoch, string Bezeichnung)> meldungen,
            string bezeichnungUeberlangerTeps)
        {
            LfdNrnBettrofenerTeps = lfdNrnBettrofenerTeps;
            Stufen = stufen;
            Fallmeldungen = meldungen;
            UeberlangeTeppiche_BezeichnungsChSV = bezeichnungUeberlangerTeps;
            Imperialeinheiten = imperialeinheiten;
        }
    }
}
