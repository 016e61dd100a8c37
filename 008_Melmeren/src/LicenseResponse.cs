/*
 * Holds the parts of a license reply: the raw input, flags for an unparseable packet or mismatched
 * source identifier, character spans, optional outcome values, an update manager and SMTP
 * credentials.
 */
using System;


namespace Melmeren
{
        using System.Net;
        using CymeZo;
        using Microsoft.CodeAnalysis;




        internal ref partial struct LicenseResponse
        {
            internal readonly string Eingangspaketinhalt;

            internal readonly int Komponentenlaenge;
            public readonly bool EingangspaketNichtauswertbar;
            public readonly bool QuellkennerStimmtNicht;
            /// <summary>
            /// ReadOnlySpan&lt;char&gt; fields require the enclosing type to be a ref struct, so
            /// instances cannot be boxed or stored on the heap.
            /// </summary>
            readonly ReadOnlySpan<Char> Quellkenner;

            public readonly BamwareNutzungsantragthema Thema;

            public readonly ReadOnlySpan<Char> Rohantwort;
            public readonly ReadOnlySpan<Char> Antworterlaeuterung;
            /// <summary>
            /// Unlike the neighbouring fields, these two Optional values are not readonly and can
            /// be reassigned after construction.
            /// </summary>
            public Optional<Bool> Assertionantwort;
            public Optional<Int32> Kundennummerantwort;
            public readonly Optional<Nutzungsverneinungsgrund> Antworterlaeuterungsfazit;
            public readonly Optional<LaufendeNr<Int32>> KundennummerupdateBeiFreigabe;

            public readonly Softwareupdatemgr Update;
            public readonly (String Mailkonto, NetworkCredential Kennung) SmtpAuth;

        }

}
