/*
 * Builds parts of the calculator window's data grids in code. Converter instances are registered
 * in a resource dictionary under string keys, and cell factories create controls bound to paths on
 * each row's data context. The check cell finds "IsNotTotalRowConverter" by key through
 * FindResource, so AddConverterResources must fill a dictionary this window can reach before
 * BuildCheckCell runs.
 */
using Avalonia.Controls;
using AlreLix.ViewModels;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using Avalonia.Platform.Storage;
using System;
using AlreLix.Helpers;
using Avalonia.Media;
using CalcPanel = AlreLix.ViewModels.CalculatorWindowViewModel.CalcPanel;
using Avalonia;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;

namespace AlreLix.Views
{
    public partial class CalculatorWindow : Window
    {
        private static void AddConverterResources(IResourceDictionary resources)
        {
            resources["EfficiencyToBrushConverter"] = new EfficiencyToBrushConverter();
            resources["ObjectNotNullToBoolConverter"] = new ObjectNotNullToBoolConverter();
            resources["IsNotTotalRowConverter"] = new IsNotTotalRowConverter();
            // The sizing values are set once here, and every binding that uses this key shares
            // this one instance.
            resources["RowsToDataGridHeightConverter"] = new RowsToDataGridHeightConverter
            {
                RowHeight = 28d,
                HeaderHeight = 34d,
                MinHeight = 80d,
                MaxHeight = 420d
            };
        }

        private static Control BuildTextCell(string propertyPath)
        {
            var textBlock = new TextBlock();
            // With no source set, the binding resolves against the cell's DataContext, which is
            // the row.
            textBlock.Bind(TextBlock.TextProperty, new Binding(propertyPath));
            return textBlock;
        }

        private Control BuildCheckCell(string checkedPath, string rowPath)
        {
            var checkBox = new CheckBox();
            // TwoWay lets a click write the new state back to the row's property.
            checkBox.Bind(ToggleButton.IsCheckedProperty, new Binding(checkedPath) { Mode = BindingMode.TwoWay });
            checkBox.HorizontalAlignment = HorizontalAlignment.Center;
            checkBox.Bind(IsVisibleProperty, new Binding(rowPath)
            {
                Converter = this.FindResource("IsNotTotalRowConverter") as IValueConverter
            });
            return checkBox;
        }
    }
}
