using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Melmeren;

/// <summary>Hilfen rund um Prozesse: wer eine Datei sperrt (Windows-Neustart-Manager) und Prozesse beenden.</summary>
public static partial class Prozessnuetzlichen
{
    [StructLayout(LayoutKind.Sequential)]
    private struct RM_UNIQUE_PROCESS { public int dwProcessId; public long ProcessStartTime; }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct RM_PROCESS_INFO
    {
        public RM_UNIQUE_PROCESS Process;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string strAppName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strServiceShortName;
        public int ApplicationType, AppStatus, TSSessionId;
        [MarshalAs(UnmanagedType.Bool)] public bool bRestartable;
    }

    [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
    private static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);
    [DllImport("rstrtmgr.dll")]
    private static extern int RmEndSession(uint pSessionHandle);
    [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
    private static extern int RmRegisterResources(uint pSessionHandle, uint nFiles, string[] rgsFilenames, uint nApplications, RM_UNIQUE_PROCESS[]? rgApplications, uint nServices, string[]? rgsServiceNames);
    [DllImport("rstrtmgr.dll")]
    private static extern int RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[]? rgAffectedApps, ref uint lpdwRebootReasons);

    private const int ERROR_MORE_DATA = 234;

    /// <summary>Die Prozesse, die die Datei <paramref name="pfad"/> geöffnet halten; leer, wenn keiner sie hält oder der Neustart-Manager nicht antwortet.</summary>
    public static List<Process> WhoIsLocking(string pfad)
    {
        var prozesse = new List<Process>();
        if (RmStartSession(out uint sitzung, 0, Guid.NewGuid().ToString()) != 0) return prozesse;
        try
        {
            if (RmRegisterResources(sitzung, 1, [pfad], 0, null, 0, null) != 0) return prozesse;
            uint benoetigt, anzahl = 0, grund = 0;
            int erg = RmGetList(sitzung, out benoetigt, ref anzahl, null, ref grund);
            if (erg != ERROR_MORE_DATA) return prozesse;
            var infos = new RM_PROCESS_INFO[benoetigt];
            anzahl = benoetigt;
            if (RmGetList(sitzung, out benoetigt, ref anzahl, infos, ref grund) != 0) return prozesse;
            for (int i = 0; i < anzahl; i++)
            {
                // A process that has ended in the meantime is skipped.
                try { prozesse.Add(Process.GetProcessById(infos[i].Process.dwProcessId)); }
                catch (ArgumentException) { }
            }
            return prozesse;
        }
        finally { RmEndSession(sitzung); }
    }

    /// <summary>
    /// Beendet die Prozesse (mit <paramref name="prozessbaum"/> samt ihren Kindprozessen) und wartet auf ihr Ende.
    /// </summary>
    /// <returns>Die erste aufgetretene Ausnahme (sonst null) und die Anzahl beendeter Prozesse.</returns>
    public static (Exception? Ausnahme, int Beendet) Kill(IEnumerable<Process> prozesse, bool prozessbaum)
    {
        Exception? erste = null;
        int beendet = 0;
        foreach (var p in prozesse)
        {
            try
            {
                p.Kill(prozessbaum);
                p.WaitForExit();
                beendet++;
            }
            catch (Exception ex) { erste ??= ex; }
        }
        return (erste, beendet);
    }
}
