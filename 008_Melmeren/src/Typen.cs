namespace Melmeren
{
    /// <summary>
    /// Plattendicke gepaart mit einem zugehörigen Bezugsmaß.
    /// </summary>
    public readonly record struct PlattenbezogenesMasz<TDicke, TMasz>(TDicke Dicke, TMasz Bezugsmasz);

    /// <summary>
    /// Farbeintrag mit zugehörigem Standard-Paar.
    /// </summary>
    public readonly record struct Stabdmsrfarbe<TFarbe>(TFarbe Farbe, StabdmsrStandardEquivPaar StandardPair);
}
