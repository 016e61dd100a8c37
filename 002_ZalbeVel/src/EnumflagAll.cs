namespace Melmeren
{
    /// <summary>
    /// Flag that stands for "all" where a single <see cref="LageDE"/> could be given instead
    /// (e.g. <see cref="ZalbeVel.BaumansichtMgr.UpdateKnotenordnungheitsfarbgebung"/>): no single layer, the whole component.
    /// </summary>
    [System.Flags]
    public enum EnumflagAll : byte
    {
        _0 = 0,
    }
}
