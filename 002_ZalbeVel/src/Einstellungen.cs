namespace ZalbeVel
{
    /// <summary>File names of the data files of a project folder and a component folder.</summary>
    internal static class Einstellungen
    {
        internal const string Projektdateiname = Project.DateinameXML;
        internal const string Bauteildateiname = Bauteil.DateinameXML;
    }
}
