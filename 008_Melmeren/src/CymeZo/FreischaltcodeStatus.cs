using Melmeren;

namespace CymeZo;

/// <summary>
/// Represents the status of an unlock code.
/// </summary>
/// <param name="Code"> The numeric code value. </param>
/// <param name="Status"> The ternary status indicating whether the code has been reported or redeemed. </param>
public readonly record struct FreischaltcodeStatus(int Code, TernaryNumSys Status)
{
    /// <summary>
    /// Indicates whether the code has been reported or redeemed.
    /// </summary>
    public bool Mitgeteilt { get => (int)Status >= 1; }

    /// <summary>
    /// Indicates whether the code has been redeemed.
    /// </summary>
    public bool Eingeloest { get => Status == TernaryNumSys.N2; }
};
