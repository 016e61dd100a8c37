/*
 * Supplies four display templates that render an item as text through a converter resource looked
 * up by key. Each template builds a new TextBlock that is bound, with no path, to its own data
 * context.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using AlreLix.Presentation.ViewModels;
using MelmerenLIB;

namespace AlreLix.Views;

/// <summary>
/// Konstruktion / Konstruktionsplan für die Kosten ergänzen.
/// </summary>
public partial class NewConstructionCostSetWindow : Window
{
    public NewConstructionCostSetWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Each access creates a new template instead of reusing a cached one.
    /// </summary>
    private IDataTemplate CostUnitTemplate => CreateConvertedTextTemplate("CostUnitToDisplayConverter");

    private IDataTemplate ReinforcementSystemTemplate => CreateConvertedTextTemplate("ReinforcementSystemToDisplayConverter");

    private IDataTemplate DiameterTemplate => CreateConvertedTextTemplate("NullableDiameterToDisplayConverter");

    private IDataTemplate BarNumberTemplate => CreateConvertedTextTemplate("BarNumberToDisplayConverter");

    private IDataTemplate CreateConvertedTextTemplate(string converterKey)
    {
        return new FuncDataTemplate<object>((_, _) =>
        {
            var textBlock = new TextBlock();
            // The converter is looked up again for each built control. A missing key or a resource
            // that is not an IValueConverter gives null, which leaves the binding without a
            // converter.
            textBlock.Bind(TextBlock.TextProperty, new Binding
            {
                Converter = this.FindResource(converterKey) as IValueConverter
            });
            return textBlock;
        });
    }
}
