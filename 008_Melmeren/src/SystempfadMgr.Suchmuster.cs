namespace Melmeren
{
    public static partial class SystempfadMgr
    {
        /// <summary>
        /// Die Dateien im Ordner, die eines der durch <paramref name="trenner"/> getrennten Suchmuster (z. B. "*.tec|*.pxml") treffen,
        /// jede nur einmal, in der Reihenfolge der Muster.
        /// </summary>
        public static List<string> GetFilesChSV(string ordnerpfad, string suchmuster, SearchOption suchoption, char trenner = '|')
        {
            var dateien = new List<string>();
            if (!Directory.Exists(ordnerpfad)) return dateien;
            var gesehen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var muster in suchmuster.Split(trenner, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                foreach (var datei in Directory.GetFiles(ordnerpfad, muster, suchoption))
                    if (gesehen.Add(datei)) dateien.Add(datei);
            return dateien;
        }
    }
}
