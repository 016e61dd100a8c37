namespace ZalbeVel;

public sealed partial class ParentMDI
{
    /// <summary>The coordinate display shows length and angle to the reference point while polar tracking is on.</summary>
    internal bool DisplayPolarCoord => Gl.Doc()?.PolarTrack == true;
}
