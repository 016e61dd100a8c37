/*
 * Builds this window's whole control tree in code. BuildLayout creates a three-row grid: a header
 * with the set name, unit system and currency, a scrolling body with three cost sections, and a
 * button row. Data-bound controls read the window's NewConstructionCostSetViewModel through
 * compiled bindings made from the static IPropertyInfo descriptors below, so binding paths are
 * fixed objects rather than parsed strings. Localized text goes through ApplyLocalized, which
 * turns a LocalizeExtension result into either a binding or a plain value. The converter resources
 * must be registered before the column headers are built, because CreateColumnHeaders looks one
 * up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Data.Core;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using AlreLix.Localization;
using AlreLix.ViewModels;

namespace AlreLix.Views;

public partial class NewConstructionCostSetWindow : Window
{
    /// <summary>
    /// Each descriptor pairs a view-model property name with typed getter and optional setter
    /// lambdas. The name must match the real property, since the INPC accessor uses it to pick the
    /// PropertyChanged events that refresh the binding.
    /// </summary>
    private static readonly IPropertyInfo NewSetNameInfo =
        ViewModelProperty<string>("NewSetName", vm => vm.NewSetName, (vm, v) => vm.NewSetName = v);

    private static readonly IPropertyInfo IsImperialInfo =
        ViewModelProperty<bool>("IsImperial", vm => vm.IsImperial, (vm, v) => vm.IsImperial = v);

    /// <summary>
    /// No setter is given, so this descriptor is read-only and suits only bindings that flow from
    /// the view model to the control.
    /// </summary>
    private static readonly IPropertyInfo CurrencyOptionsInfo =
        ViewModelProperty<IEnumerable<string>>("CurrencyOptions", vm => vm.CurrencyOptions);

    private static readonly IPropertyInfo SelectedCurrencyInfo =
        ViewModelProperty<string>("SelectedCurrency", vm => vm.SelectedCurrency, (vm, v) => vm.SelectedCurrency = v);

    private static readonly IPropertyInfo AddMaterialCommandInfo =
        ViewModelProperty<ICommand>("AddMaterialCommand", vm => vm.AddMaterialCommand);

    /// <summary>
    /// The collection descriptors carry setters, but CreateCostList binds them only as an
    /// ItemsSource, which reads them.
    /// </summary>
    private static readonly IPropertyInfo MaterialsInfo =
        ViewModelProperty<ObservableCollection<ConstructionCostItemViewModel>>("Materials", vm => vm.Materials, (vm, v) => vm.Materials = v);

    private static readonly IPropertyInfo AddInstallationCommandInfo =
        ViewModelProperty<ICommand>("AddInstallationCommand", vm => vm.AddInstallationCommand);

    private static readonly IPropertyInfo InstallationsInfo =
        ViewModelProperty<ObservableCollection<ConstructionCostItemViewModel>>("Installations", vm => vm.Installations, (vm, v) => vm.Installations = v);

    private static readonly IPropertyInfo AddWorksiteCostCommandInfo =
        ViewModelProperty<ICommand>("AddWorksiteCostCommand", vm => vm.AddWorksiteCostCommand);

    private static readonly IPropertyInfo WorksiteCostsInfo =
        ViewModelProperty<ObservableCollection<ConstructionCostItemViewModel>>("WorksiteCosts", vm => vm.WorksiteCosts, (vm, v) => vm.WorksiteCosts = v);

    private static readonly IPropertyInfo CancelCommandInfo =
        ViewModelProperty<ICommand>("CancelCommand", vm => vm.CancelCommand);

    private static readonly IPropertyInfo SaveCommandInfo =
        ViewModelProperty<ICommand>("SaveCommand", vm => vm.SaveCommand);

    private void BuildLayout()
    {
        Width = 980.0;
        Height = 740.0;
        ApplyLocalized(this, TitleProperty, new LocalizeExtension("NewWorksiteCosts"));
        WindowStartupLocation = WindowStartupLocation.CenterOwner;

        // AddDeferred stores a factory instead of an instance, so each converter is created only
        // when something first looks up its key.
        var resources = (ResourceDictionary)Resources;
        resources.AddDeferred("CostUnitToDisplayConverter", _ => CreateCostUnitToDisplayConverter());
        resources.AddDeferred("NullableDiameterToDisplayConverter", _ => CreateNullableDiameterToDisplayConverter());
        resources.AddDeferred("BarNumberToDisplayConverter", _ => CreateBarNumberToDisplayConverter());
        resources.AddDeferred("ReinforcementSystemToDisplayConverter", _ => CreateReinforcementSystemToDisplayConverter());
        // CreateColumnHeaders resolves this key with FindResource, so this registration has to run
        // before the sections below are built.
        resources.AddDeferred("IsImperialToHeaderConverter", _ => CreateIsImperialToHeaderConverter());

        // Rows are Auto, star and Auto: the header and buttons take their natural height, and the
        // scrolling body gets whatever height remains.
        var grid = new Grid
        {
            RowDefinitions = new RowDefinitions("Auto,*,Auto"),
            Margin = new Thickness(20.0),
            RowSpacing = 10.0
        };
        Content = grid;

        // Two columns hold labels and inputs; the three rows hold the name, the unit choice and
        // the currency.
        var headerGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("Auto,*"),
            RowDefinitions = new RowDefinitions("Auto,Auto,Auto"),
            ColumnSpacing = 10.0,
            RowSpacing = 6.0,
            Margin = new Thickness(0.0, 0.0, 0.0, 20.0)
        };
        grid.Children.Add(headerGrid);

        // No Grid attached properties are set, so the label stays in row 0, column 0.
        headerGrid.Children.Add(new TextBlock
        {
            Text = "Name:",
            VerticalAlignment = VerticalAlignment.Center
        });

        var nameBox = new TextBox();
        headerGrid.Children.Add(nameBox);
        Grid.SetColumn(nameBox, 1);
        // TextBox.Text binds two-way by default, so text typed here is written back to NewSetName.
        nameBox.Bind(TextBox.TextProperty, ViewModelBinding(NewSetNameInfo));
        ApplyLocalized(nameBox, TextBox.PlaceholderTextProperty, new LocalizeExtension("NameNewSet"));
        nameBox.Margin = new Thickness(0.0, 0.0, 0.0, 5.0);

        var unitPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            Spacing = 40.0,
            Margin = new Thickness(0.0, 20.0, 0.0, 0.0)
        };
        headerGrid.Children.Add(unitPanel);
        Grid.SetRow(unitPanel, 1);
        Grid.SetColumnSpan(unitPanel, 2);

        // The radio buttons share one parent panel, so Avalonia groups them and checking one
        // unchecks the other. Both bind IsImperial, but the metric button reads its negation: with
        // IsImperial false, Metric shows checked and Imperial unchecked.
        var metricButton = new RadioButton();
        unitPanel.Children.Add(metricButton);
        ApplyLocalized(metricButton, ContentControl.ContentProperty, new LocalizeExtension("Metric"));
        metricButton.Bind(ToggleButton.IsCheckedProperty, ViewModelBinding(IsImperialInfo, BindingMode.TwoWay, negate: true));

        var imperialButton = new RadioButton();
        unitPanel.Children.Add(imperialButton);
        imperialButton.Content = "Imperial";
        imperialButton.Bind(ToggleButton.IsCheckedProperty, ViewModelBinding(IsImperialInfo, BindingMode.TwoWay));

        var currencyLabel = new TextBlock();
        headerGrid.Children.Add(currencyLabel);
        Grid.SetColumn(currencyLabel, 0);
        Grid.SetRow(currencyLabel, 2);
        // StringFormat "{0}:" appends a colon to the localized word, so a resolved text X is shown
        // as "X:".
        var currencyText = new LocalizeExtension("Currency");
        currencyText.StringFormat = "{0}:";
        ApplyLocalized(currencyLabel, TextBlock.TextProperty, currencyText);
        currencyLabel.VerticalAlignment = VerticalAlignment.Center;
        currencyLabel.Margin = new Thickness(0.0, 20.0, 0.0, 0.0);

        var currencyBox = new ComboBox
        {
            Width = 80.0,
            Margin = new Thickness(0.0, 20.0, 0.0, 0.0)
        };
        headerGrid.Children.Add(currencyBox);
        Grid.SetColumn(currencyBox, 1);
        Grid.SetRow(currencyBox, 2);
        currencyBox.Bind(ItemsControl.ItemsSourceProperty, ViewModelBinding(CurrencyOptionsInfo));
        // The options are strings, so a SelectedCurrency value shows as selected only when it
        // equals one of the CurrencyOptions entries.
        currencyBox.Bind(SelectingItemsControl.SelectedItemProperty, ViewModelBinding(SelectedCurrencyInfo, BindingMode.TwoWay));

        // Placed in the star row, the scroll viewer lets the three sections scroll while the
        // header and buttons stay in view.
        var scrollViewer = new ScrollViewer();
        grid.Children.Add(scrollViewer);
        Grid.SetRow(scrollViewer, 1);

        var sections = new StackPanel { Spacing = 18.0 };
        scrollViewer.Content = sections;

        var materialSection = new StackPanel { Spacing = 6.0 };
        sections.Children.Add(materialSection);
        // Only the first section has a top margin of its own; the later ones begin with a
        // separator instead.
        materialSection.Children.Add(CreateSectionHeader("MaterialCosts", AddMaterialCommandInfo, new Thickness(0.0, 10.0, 0.0, 10.0)));
        // True adds the System and unit-system header columns; the worksite section passes false.
        materialSection.Children.Add(CreateColumnHeaders(true));
        // The row factory is passed as a delegate, so every item in the list gets its own new row
        // control.
        materialSection.Children.Add(CreateCostList(MaterialsInfo, () => CreateMaterialRow()));

        var installationSection = new StackPanel { Spacing = 6.0 };
        sections.Children.Add(installationSection);
        installationSection.Children.Add(CreateSeparator());
        installationSection.Children.Add(CreateSectionHeader("InstallationCosts", AddInstallationCommandInfo, new Thickness(0.0, 0.0, 0.0, 10.0)));
        installationSection.Children.Add(CreateColumnHeaders(true));
        installationSection.Children.Add(CreateCostList(InstallationsInfo, () => CreateInstallationRow()));

        var worksiteSection = new StackPanel { Spacing = 6.0 };
        sections.Children.Add(worksiteSection);
        worksiteSection.Children.Add(CreateSeparator());
        worksiteSection.Children.Add(CreateSectionHeader("WorksiteCosts", AddWorksiteCostCommandInfo, new Thickness(0.0, 0.0, 0.0, 10.0)));
        worksiteSection.Children.Add(CreateColumnHeaders(false));
        worksiteSection.Children.Add(CreateCostList(WorksiteCostsInfo, () => CreateWorksiteRow()));

        // Right alignment and horizontal order put Cancel to the left of Save.
        var buttonPanel = new StackPanel
        {
            VerticalAlignment = VerticalAlignment.Bottom,
            Orientation = Orientation.Horizontal,
            HorizontalAlignment = HorizontalAlignment.Right,
            Spacing = 8.0
        };
        grid.Children.Add(buttonPanel);
        Grid.SetRow(buttonPanel, 2);

        var cancelButton = new Button();
        buttonPanel.Children.Add(cancelButton);
        ApplyLocalized(cancelButton, ContentControl.ContentProperty, new LocalizeExtension("Cancel"));
        cancelButton.Bind(Button.CommandProperty, ViewModelBinding(CancelCommandInfo));

        var saveButton = new Button();
        buttonPanel.Children.Add(saveButton);
        ApplyLocalized(saveButton, ContentControl.ContentProperty, new LocalizeExtension("Save"));
        saveButton.Bind(Button.CommandProperty, ViewModelBinding(SaveCommandInfo));
    }

    /// <summary>
    /// A one-pixel top border in light grey, drawn as a horizontal rule between sections.
    /// </summary>
    private static Border CreateSeparator()
    {
        return new Border
        {
            BorderBrush = new ImmutableSolidColorBrush(0xFFD0D0D0),
            BorderThickness = new Thickness(0.0, 1.0, 0.0, 0.0),
            Margin = new Thickness(0.0, 6.0, 0.0, 6.0)
        };
    }

    /// <summary>
    /// Title in the star column and an Add button in the Auto column. The button's Command comes
    /// from the given descriptor through the same view-model binding as the other controls.
    /// </summary>
    private static Grid CreateSectionHeader(string titleKey, IPropertyInfo addCommand, Thickness margin)
    {
        var header = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,Auto"),
            Margin = margin
        };

        var title = new TextBlock();
        header.Children.Add(title);
        Grid.SetColumn(title, 0);
        ApplyLocalized(title, TextBlock.TextProperty, new LocalizeExtension(titleKey));
        title.FontWeight = FontWeight.Bold;
        title.VerticalAlignment = VerticalAlignment.Center;

        var addButton = new Button();
        header.Children.Add(addButton);
        Grid.SetColumn(addButton, 1);
        addButton.HorizontalAlignment = HorizontalAlignment.Right;
        ApplyLocalized(addButton, ContentControl.ContentProperty, new LocalizeExtension("Add"));
        addButton.Bind(Button.CommandProperty, ViewModelBinding(addCommand));

        return header;
    }

    /// <summary>
    /// Six columns: star, fixed 120, 140, 140 and 90 pixels, then Auto. When withSystemColumns is
    /// false, columns 3 and 4 stay empty but keep their widths, so the header layout is the same in
    /// every section.
    /// </summary>
    private Grid CreateColumnHeaders(bool withSystemColumns)
    {
        var headers = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("*,120,140,140,90,Auto"),
            ColumnSpacing = 8.0,
            Margin = new Thickness(0.0, 0.0, 0.0, 6.0)
        };

        headers.Children.Add(new TextBlock { Text = "Name", Opacity = 0.7 });
        AddLocalizedHeader(headers, 1, "Amount");
        AddLocalizedHeader(headers, 2, "Unit");

        if (withSystemColumns)
        {
            var systemHeader = new TextBlock { Text = "System", Opacity = 0.7 };
            headers.Children.Add(systemHeader);
            Grid.SetColumn(systemHeader, 3);

            var unitSystemHeader = new TextBlock();
            headers.Children.Add(unitSystemHeader);
            Grid.SetColumn(unitSystemHeader, 4);
            // The path climbs to the nearest Window ancestor (level 0), reads its DataContext and
            // then IsImperial. It resolves only once the header is attached under the window.
            var headerBinding = new CompiledBindingExtension(new CompiledBindingPathBuilder()
                .Ancestor(typeof(Window), 0)
                .Property((IPropertyInfo)StyledElement.DataContextProperty, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
                .Property(IsImperialInfo, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
                .Build());
            // FindResource searches upward from the window, and this first lookup runs the
            // deferred factory. If the resource is missing or is not a converter, `as` yields null
            // and the raw bool would be shown.
            headerBinding.Converter = this.FindResource("IsImperialToHeaderConverter") as IValueConverter;
            unitSystemHeader.Bind(TextBlock.TextProperty, headerBinding);
            unitSystemHeader.Opacity = 0.7;
        }

        // An empty block fills the Auto column that sits above each row's trailing cell.
        var spacer = new TextBlock { Text = "" };
        headers.Children.Add(spacer);
        Grid.SetColumn(spacer, 5);

        return headers;
    }

    /// <summary>
    /// Adds a dimmed header whose text comes from the localization key, in the given column of the
    /// header grid.
    /// </summary>
    private static void AddLocalizedHeader(Grid headers, int column, string key)
    {
        var header = new TextBlock();
        headers.Children.Add(header);
        Grid.SetColumn(header, column);
        ApplyLocalized(header, TextBlock.TextProperty, new LocalizeExtension(key));
        header.Opacity = 0.7;
    }

    /// <summary>
    /// The template ignores the item and the namespace arguments and always calls createRow. The
    /// ItemsControl container sets each row's DataContext to its ConstructionCostItemViewModel, so
    /// bindings inside a row resolve against that item.
    /// </summary>
    private static ItemsControl CreateCostList(IPropertyInfo itemsSource, Func<Control> createRow)
    {
        var list = new ItemsControl();
        list.Bind(ItemsControl.ItemsSourceProperty, ViewModelBinding(itemsSource));
        list.ItemTemplate = new FuncDataTemplate<ConstructionCostItemViewModel>((_, _) => createRow());
        return list;
    }

    /// <summary>
    /// Wraps typed lambdas into the object-typed ClrPropertyInfo that the binding engine calls. The
    /// owner object is cast to NewConstructionCostSetViewModel, so the descriptor works only
    /// against that view model.
    /// </summary>
    private static IPropertyInfo ViewModelProperty<T>(
        string name,
        Func<NewConstructionCostSetViewModel, T> getter,
        Action<NewConstructionCostSetViewModel, T>? setter = null)
    {
        Action<object, object?>? set = null;
        if (setter != null)
        {
            // A setter wrapper is created only when one is supplied; otherwise set stays null and
            // the property is read-only to bindings.
            set = (o, v) => setter((NewConstructionCostSetViewModel)o, (T)v!);
        }

        return new ClrPropertyInfo(name, o => getter((NewConstructionCostSetViewModel)o), set, typeof(T));
    }

    /// <summary>
    /// Builds a path relative to the target's DataContext. With Default mode, the target property's
    /// own default direction applies. With negate, Not is added to the builder first, so the
    /// binding yields the logical inverse of the property value.
    /// </summary>
    private static CompiledBindingExtension ViewModelBinding(IPropertyInfo property, BindingMode mode = BindingMode.Default, bool negate = false)
    {
        var builder = new CompiledBindingPathBuilder();
        if (negate)
        {
            builder = builder.Not();
        }

        var binding = new CompiledBindingExtension(builder
            .Property(property, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor)
            .Build());
        binding.Mode = mode;
        return binding;
    }

    /// <summary>
    /// If the extension returns a binding, the target is bound so it follows that binding's source.
    /// Any other result is set once as a fixed value.
    /// </summary>
    private static void ApplyLocalized(AvaloniaObject target, AvaloniaProperty property, LocalizeExtension extension)
    {
        // The extension receives a provider that can name the target object and property, in case
        // it needs to know where its value is going.
        object? value = extension.ProvideValue(new ValueTarget(target, property));
        if (value is BindingBase binding)
        {
            target.Bind(property, binding);
        }
        else
        {
            target.SetValue(property, value);
        }
    }

    /// <summary>
    /// A minimal service provider that answers only IProvideValueTarget, returning itself. Any
    /// other requested service type gets null.
    /// </summary>
    private sealed class ValueTarget : IServiceProvider, IProvideValueTarget
    {
        public ValueTarget(object targetObject, object targetProperty)
        {
            TargetObject = targetObject;
            TargetProperty = targetProperty;
        }

        public object TargetObject { get; }

        public object TargetProperty { get; }

        public object? GetService(Type serviceType)
        {
            return serviceType == typeof(IProvideValueTarget) ? this : null;
        }
    }
}
