using Melmeren;

using Microsoft.CodeAnalysis;

namespace ZalbeVel;

internal static partial class Meldungsbox
{
    /// <summary>Question with a checkbox (its state in <paramref name="checkboxGesetzt"/>); a third button only when given.</summary>
    internal static DialogResult Ask(string frage, string thema, string checkboxtext, out bool checkboxGesetzt, DialogResult button0 = DialogResult.Yes, DialogResult button1 = DialogResult.No, Optional<DialogResult> button2 = default, TernaryNumSys vorgabebutton = TernaryNumSys.N0)
        => MsgBox.Ask(Gl.MdiParent, frage, thema, checkboxtext, out checkboxGesetzt, button0, button1, button2, vorgabebutton);

    /// <summary>Question with two or three buttons of their own texts.</summary>
    internal static DialogResult Ask(string? frage, string thema, Beschreibungssatz<DialogResult> button0, Beschreibungssatz<DialogResult> button1, Optional<Beschreibungssatz<DialogResult>> button2 = default)
        => MsgBox.Ask(Gl.MdiParent, frage, thema, button0, button1, button2);

    /// <summary>Yes/No question with the buttons' own texts and a checkbox; a third (Cancel) button only when its text is given.</summary>
    internal static DialogResult Ask(string caption, string meldung, string choicekachlas, out CheckState outCk, Beschreibungssatz<DialogResult> button1text, Beschreibungssatz<DialogResult> button2text, string? eingabebutton3text = default, TernaryNumSys minden = TernaryNumSys.N0, IWin32Window? owner = null)
        => MsgBox.Ask(owner, meldung, caption, choicekachlas, out outCk, button1text, button2text,
            eingabebutton3text is null ? default : new Optional<Beschreibungssatz<DialogResult>>(new(DialogResult.Cancel, eingabebutton3text)), minden);
}
