/*
 * Bundles a command's lowercase name, method to run, snap mode, optional ortho state, wait-cursor
 * flag and description into one immutable record.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Melmeren;
using Microsoft.CodeAnalysis;
using MiviTro.Geometry;

namespace SharedVDraw;

/// <summary>
/// ConstantExpected on Name signals that callers should pass a compile-time constant string.
/// </summary>
public sealed record CommandFunc(
    [Description("Dessen Wert unbedingt klein schreiben!")][ConstantExpected] string Name,
    CommandFuncPointer Method,
    OsnapMode Osnap,
    Optional<Tastenstatus> Ortho,
    bool ShowWaitCursor,
    string Description
);
