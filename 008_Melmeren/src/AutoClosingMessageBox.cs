using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Melmeren;

/// <summary>
/// Eine MessageBox, die sich nach <c>timeoutMs</c> selbst schließt: sie wählt dann die Vorgabeantwort (bzw. die Vorgabetaste)
/// wie ein Klick darauf; ohne Vorgabe wird sie geschlossen. Mit <c>mitCountdown</c> zeigt der Titel die verbleibenden Sekunden.
/// </summary>
public static partial class AutoClosingMessageBox
{
    private const uint WM_COMMAND = 0x0111, WM_CLOSE = 0x0010;

    [LibraryImport("user32.dll", EntryPoint = "FindWindowW", StringMarshalling = StringMarshalling.Utf16)]
    private static partial nint FindWindow(string? klasse, string titel);

    [LibraryImport("user32.dll", EntryPoint = "SendMessageW")]
    private static partial nint SendMessage(nint hWnd, uint msg, nint wParam, nint lParam);

    [LibraryImport("user32.dll", EntryPoint = "SetWindowTextW", StringMarshalling = StringMarshalling.Utf16)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static partial bool SetWindowText(nint hWnd, string text);

    public static DialogResult Show(IWin32Window? owner, string text, string caption, int timeoutMs, MessageBoxButtons buttons,
        MessageBoxDefaultButton defaultButton, bool mitCountdown, MessageBoxIcon icon)
        => Zeigen(owner, text, caption, timeoutMs, buttons, defaultButton, TasteDerVorgabe(buttons, defaultButton), mitCountdown, icon);

    public static DialogResult Show(IWin32Window? owner, string text, string caption, int timeoutMs, MessageBoxButtons buttons,
        DialogResult defaultResult, bool mitCountdown, MessageBoxIcon icon)
    {
        // The default button is the one that gives the default result, if the box has it.
        var vorgabetaste = MessageBoxDefaultButton.Button1;
        for (int i = 0; i < 3; i++)
            if (TasteDerVorgabe(buttons, (MessageBoxDefaultButton)(i << 8)) == defaultResult && defaultResult != DialogResult.None)
                vorgabetaste = (MessageBoxDefaultButton)(i << 8);
        return Zeigen(owner, text, caption, timeoutMs, buttons, vorgabetaste, defaultResult, mitCountdown, icon);
    }

    /// <summary>The answer of the n-th button of a box (Button1 = 0, Button2 = 0x100, Button3 = 0x200); None if there is no such button.</summary>
    private static DialogResult TasteDerVorgabe(MessageBoxButtons buttons, MessageBoxDefaultButton taste)
    {
        DialogResult[] tasten = buttons switch
        {
            MessageBoxButtons.OK => [DialogResult.OK],
            MessageBoxButtons.OKCancel => [DialogResult.OK, DialogResult.Cancel],
            MessageBoxButtons.AbortRetryIgnore => [DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore],
            MessageBoxButtons.YesNoCancel => [DialogResult.Yes, DialogResult.No, DialogResult.Cancel],
            MessageBoxButtons.YesNo => [DialogResult.Yes, DialogResult.No],
            MessageBoxButtons.RetryCancel => [DialogResult.Retry, DialogResult.Cancel],
            MessageBoxButtons.CancelTryContinue => [DialogResult.Cancel, DialogResult.TryAgain, DialogResult.Continue],
            _ => [],
        };
        int i = (int)taste >> 8;
        return i < tasten.Length ? tasten[i] : DialogResult.None;
    }

    private static DialogResult Zeigen(IWin32Window? owner, string text, string caption, int timeoutMs, MessageBoxButtons buttons,
        MessageBoxDefaultButton defaultButton, DialogResult antwortBeiZeitablauf, bool mitCountdown, MessageBoxIcon icon)
    {
        caption ??= string.Empty;
        var ablauf = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        nint fenster = 0;
        using var timer = new System.Windows.Forms.Timer { Interval = Math.Clamp(timeoutMs, 1, 250) };
        timer.Tick += (_, _) =>
        {
            // The box is found by its dialog class and title while the title is still the original one.
            if (fenster == 0) fenster = FindWindow("#32770", caption);
            if (fenster == 0) return;
            var rest = ablauf - DateTime.UtcNow;
            if (rest > TimeSpan.Zero)
            {
                if (mitCountdown) SetWindowText(fenster, $"{caption} ({Math.Ceiling(rest.TotalSeconds)})");
                return;
            }
            timer.Stop();
            // The button ids of a message box equal the DialogResult values (IDOK = 1 … IDNO = 7).
            if (antwortBeiZeitablauf != DialogResult.None) SendMessage(fenster, WM_COMMAND, (nint)antwortBeiZeitablauf, 0);
            else SendMessage(fenster, WM_CLOSE, 0, 0);
        };
        timer.Start();
        return owner == null
            ? MessageBox.Show(text, caption, buttons, icon, defaultButton)
            : MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
    }
}
