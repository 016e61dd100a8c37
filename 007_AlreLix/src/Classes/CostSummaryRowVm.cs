/*
 * Holds one bindable summary row. Key fixes which summary line the row is for its whole lifetime.
 * Position, IsEnabled and the three nullable amounts raise ReactiveUI change notifications, so
 * bound views refresh whenever a setter receives a different value.
 */
using ReactiveUI;

namespace AlreLix.Classes;

/// <summary>
/// One row of the cost summary, holding bar, Melmeren and saving amounts; null amounts mean no value
/// yet, not zero.
/// </summary>
public class CostSummaryRowVm : ReactiveObject
{
    private bool _isEnabled = true;
    public CostSummaryRowKey Key { get; }  // feste Zuordnung











    /// <summary>
    /// Every row starts enabled, including the Gesamt row, and Position can be changed later.
    /// </summary>
    public CostSummaryRowVm(CostSummaryRowKey key, string position)
    {
        Key = key;
        _position = position;
        _isEnabled = true;

        if (key == CostSummaryRowKey.Gesamt)
        {
            _isEnabled = true;
        }
    }

    public string Position
    {
        get => _position;
        set => this.RaiseAndSetIfChanged(ref _position, value);
    }


    public bool IsEnabled
    {
        get => _isEnabled;
        set => this.RaiseAndSetIfChanged(ref _isEnabled, value);
    }
    
    
    
    private string _position;
    private decimal? _bar;
    private decimal? _melmeren;
    private decimal? _saving;

    public decimal? Bar
    {
        get => _bar;
        set => this.RaiseAndSetIfChanged(ref _bar, value);
    }

    public decimal? Melmeren
    {
        get => _melmeren;
        set => this.RaiseAndSetIfChanged(ref _melmeren, value);
    }

    /// <summary>
    /// Saving is stored as given and is not computed here from Bar and Melmeren.
    /// </summary>
    public decimal? Saving
    {
        get => _saving;
        set => this.RaiseAndSetIfChanged(ref _saving, value);
    }
}
