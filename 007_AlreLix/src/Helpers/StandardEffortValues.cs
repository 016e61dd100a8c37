/*
 * Provides two fixed tables of effort values per diameter, one metric and one imperial, along with
 * a localized display name for the set. Each getter builds a new list and new EffortValue objects
 * on every call. A caller that edits a returned row therefore changes only its own copy, and the
 * next call returns the default values again. Both tables are listed in ascending diameter order.
 */
using System.Collections.Generic;
using AlreLix.Classes;
using AlreLix.Localization;

namespace AlreLix.Helpers;

public static class StandardEffortValues
{
    /// <summary>
    /// Returns nine rows in which bar effort falls as diameter rises, for example from 15.88 at 8
    /// mm down to 4.22 at 20 mm, before it levels off.
    /// </summary>
    public static List<EffortValue> GetMetricValues()
    {
        return new List<EffortValue>
        {
            new EffortValue
            {
                // Diameters are in millimetres; from 26 upward the bar effort stays at 3.53, and
                // only the 8 mm row has a Melmeren effort other than 1.0.
                Diameter = 8,
                BarEffort = 15.88,
                MelmerenEffort = 1.5
            },
            new EffortValue
            {
                Diameter = 10,
                BarEffort = 12.20,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 12,
                BarEffort = 9.34,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 14,
                BarEffort = 7.42,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 16,
                BarEffort = 6.08,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 20,
                BarEffort = 4.22,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 26,
                BarEffort = 3.53,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 30,
                BarEffort = 3.53,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 36,
                BarEffort = 3.53,
                MelmerenEffort = 1.0
            },
        };
    }

    /// <summary>
    /// Returns twelve rows whose bar efforts follow the same sequence as the metric table's first
    /// seven rows, in order. Imperial diameter 3 takes the 8 mm value of 15.88, diameter 9 takes
    /// 3.53, and every later row also stays at 3.53.
    /// </summary>
    public static List<EffortValue> GetImperialValues()
    {
        return new List<EffortValue>
        {
            new EffortValue
            {
                // Unlike the metric table's first row, this row has a Melmeren effort of 1.0, so
                // every imperial row uses 1.0. Diameters run from 3 to 12, then 14 and 18, with no
                // rows for 13 or for 15 through 17.
                Diameter = 3,
                BarEffort = 15.88,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 4,
                BarEffort = 12.20,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 5,
                BarEffort = 9.34,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 6,
                BarEffort = 7.42,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 7,
                BarEffort = 6.08,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 8,
                BarEffort = 4.22,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 9,
                BarEffort = 3.53,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 10,
                BarEffort = 3.53,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 11,
                BarEffort = 3.53,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 12,
                BarEffort = 3.53,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 14,
                BarEffort = 3.53,
                MelmerenEffort = 1.0
            },
            new EffortValue
            {
                Diameter = 18,
                BarEffort = 3.53,
                MelmerenEffort = 1.0
            }
        };
    }
    
    /// <summary>
    /// The initializer runs once, when the class is first initialized, so the field holds the text
    /// from that single lookup. Later reads return that same string unless the field is assigned
    /// again.
    /// </summary>
    public static string StandardSetName = LocalizationManager.Get("StandardValuesGermany");
}
