/*
 * Turns a point about a centre: its offset vector from the centre goes through q.Drehe, and the
 * result is added back onto the centre.
 */
namespace Melmeren;

public readonly partial struct Punkt3D
{
    /// <summary>Um <paramref name="zentrum"/> gedreht.</summary>
    public Punkt3D GedrehtUm(in Quaternion q, in Punkt3D zentrum)
    {
        var v = q.Drehe(zentrum.VektorZu(this));
        return new(zentrum.X + v.X, zentrum.Y + v.Y, zentrum.Z + v.Z);
    }
}
