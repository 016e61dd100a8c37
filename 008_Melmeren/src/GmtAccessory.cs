/*
 * Declares ref-based value types: two ref structs that alias double variables through ref fields,
 * a readonly struct with start index, increment, exclusive stop value and predicate, and a
 * disposable ref struct.
 */
using System;



namespace Melmeren
{
        public ref struct KoordinatenRef {public ref double Quer; public ref double Laengs; }
        public ref struct Laengskoord {public ref double LaengsQmin; public ref double LaengsQmax;
            /// <summary>
            /// Ref assignment binds both fields to the caller's variables, so writes through
            /// LaengsQmin and LaengsQmax change those variables.
            /// </summary>
            public Laengskoord(ref double laengsQmin, ref double laengsQmax) { LaengsQmin = ref laengsQmin; LaengsQmax = ref laengsQmax; }}

        public readonly partial struct Schleifendaten
        {
            readonly unsafe delegate* <double, double, bool> FortfahrenDelegat;
            readonly double ExklusiveStopflage;
            public readonly System.Index Start;
            public readonly Int32 Inkrement;

        }



        unsafe public ref partial struct Temporalmutation<T> : IDisposable
        {

            private ref T Eingangsreferenz;
            private T Eingangszustand;
        }
}
