/*
 * Lists the kinds of plan derived from a user-drawn drawing; the Ermittlung attributes contrast
 * them with BamBauplantyp.
 */
using Melmeren;

namespace ZalbeVel
{
    [Ermittlung("Anders als BamBauplantyp, der vom Planner/Zeichner selber geplant/gezeichnet wird.")]
    [Ermittlung("AbgeleiteterPlan wird aus einer vom Benutzer geplanten/gezeichneten Zeichnung (wie BamBauplantyp) erzeugt.")]
    internal enum AbgeleiteterPlan { Nicht, Fertigungsplan, Mengentabelle, Wandmattenvormontageplan }
}
