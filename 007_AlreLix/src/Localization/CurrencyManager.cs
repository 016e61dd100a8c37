/*
 * Holds the app-wide currency symbol, which defaults to the euro, and raises an event when it
 * changes so that listeners can refresh.
 */
using System;
using System.Collections.Generic;

namespace AlreLix.Localization;

public static class CurrencyManager
{
    public static event Action? SymbolChanged;

    private static string _symbol = "€";
    public static string Symbol
    {
        get => _symbol;
        // Each assignment raises SymbolChanged, even when the value is unchanged.
        set 
        { 
            _symbol = value; 
            SymbolChanged?.Invoke(); 
        }
    }

    public static List<string> AvailableSymbols { get; } = new() { "€", "$", "£" };
}
