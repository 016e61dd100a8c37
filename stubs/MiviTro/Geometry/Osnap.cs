// Stands in for the outside CAD component MiviTro: object snap points and curve segment interfaces.
using MiviTro.Generics;

namespace MiviTro.Geometry
{
    [Flags]
    public enum OsnapMode
    {
        NONE = 0, Off = 0,
        END = 1, End = 1,
        MID = 2, Mid = 2,
        CEN = 4,
        GeomCen = 8,
        Node = 16,
        Qua = 32,
        INTERS = 64, Int = 64,
        Ins = 128,
        PER = 256, Per = 256,
        Tan = 512,
        Nea = 1024,
        AppInt = 2048,
        EXTENSION = 4096, Ext = 4096,
        TRACK = 8192,
        TRACKS = 16384,
        DISABLE = 1 << 20,
    }

    [Flags]
    public enum OsnapTrackFlag
    {
        OFF = 0,
        ON = 1,
    }

    /// <summary>A snap point with its kind, the figure it came from and the matrix from that figure to the world.</summary>
    public class OsnapPoint : gPoint
    {
        public enum PointCoordSystem
        {
            World,
            Object,
            View,
        }

        public OsnapPoint() { Object2World = new Matrix(); }
        public OsnapPoint(gPoint p, OsnapMode mode, Matrix object2World, Matrix world2View, PointCoordSystem system) : base(p)
        {
            Mode = mode;
            Object2World = object2World != null ? new Matrix(object2World) : new Matrix();
            World2View = world2View != null ? new Matrix(world2View) : new Matrix();
            CoordSystem = system;
        }

        public OsnapMode Mode { get; set; }
        public object CustomData { get; set; }
        /// <summary>The segment or figure the point was taken from.</summary>
        public object ObjectSnap { get; set; }
        public Matrix Object2World { get; set; }
        public Matrix World2View { get; set; }
        public PointCoordSystem CoordSystem { get; set; }

        public gPoint GetPosition(PointCoordSystem system)
        {
            gPoint world = CoordSystem == PointCoordSystem.Object ? Object2World.Transform(new gPoint(this))
                : CoordSystem == PointCoordSystem.View ? World2View.GetInvertion().Transform(new gPoint(this)) : new gPoint(this);
            return system switch
            {
                PointCoordSystem.Object => Object2World.GetInvertion().Transform(world),
                PointCoordSystem.View => World2View.Transform(world),
                _ => world,
            };
        }

        public OsnapPoint AsWorldOsnap() => new OsnapPoint(GetPosition(PointCoordSystem.World), Mode, Object2World, World2View, PointCoordSystem.World)
        {
            CustomData = CustomData,
            ObjectSnap = ObjectSnap,
        };
    }

    public class OsnapPoints : vdArray<OsnapPoint>
    {
        public enum OsnapCrossPointsAddenum
        {
            Draw = 0,
            NoDraw = 1,
        }

        readonly int mMaxItems;
        readonly IComparer<OsnapPoint> mComparer;

        public object Owner { get; }

        public OsnapPoints() { }
        public OsnapPoints(int capacity) : base(capacity) { }
        /// <summary>List that keeps at most <paramref name="maxitems"/> points (oldest dropped) and skips points the comparer finds equal.</summary>
        public OsnapPoints(object owner, int maxitems, int a, int b, IComparer<OsnapPoint> comparer)
        {
            Owner = owner;
            mMaxItems = maxitems;
            mComparer = comparer;
        }

        public override bool AddItem(OsnapPoint item)
        {
            if (mComparer != null)
                for (int i = 0; i < Count; i++)
                    if (mComparer.Compare(this[i], item) == 0) return false;
            if (mMaxItems > 0 && Count >= mMaxItems) RemoveAt(0);
            Add(item);
            return true;
        }
    }

    public interface ISegment
    {
        Matrix ECSMatrix { get; }
    }

    public interface ILineSegment : ISegment
    {
        gPoint StartPoint { get; }
        gPoint EndPoint { get; }
        gPoint getStartPoint();
        gPoint getEndPoint();
    }

    public interface IArcSegment : ISegment
    {
        gPoint Center { get; }
        double Radius { get; }
        double StartAngle { get; }
        double EndAngle { get; }
    }
}
