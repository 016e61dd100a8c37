/*
 * Registers five display converters in the window's resources under string keys, so bindings can
 * find them by those keys.
 */
using Avalonia.Controls;
using AlreLix.Helpers;

namespace AlreLix.Views;

public partial class NewConstructionCostSetWindow : Window
{
    private void AddDisplayConverterResources()
    {
        // Any lookup must use these exact key strings, and adding a key already present in this
        // dictionary throws.
        Resources.Add("CostUnitToDisplayConverter", new CostUnitToDisplayConverter());
        Resources.Add("NullableDiameterToDisplayConverter", new NullableDiameterToDisplayConverter());
        Resources.Add("BarNumberToDisplayConverter", new BarNumberToDisplayConverter());
        Resources.Add("ReinforcementSystemToDisplayConverter", new ReinforcementSystemToDisplayConverter());
        Resources.Add("IsImperialToHeaderConverter", new IsImperialToHeaderConverter());
    }
}
