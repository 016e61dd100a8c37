// Stands in for the outside CAD component MiviTro: the axis-aligned bounding box.
namespace MiviTro.Geometry
{
    /// <summary>Axis-aligned box; empty until a point is added.</summary>
    public class Box
    {
        gPoint mMin = new gPoint(double.MaxValue, double.MaxValue, double.MaxValue);
        gPoint mMax = new gPoint(double.MinValue, double.MinValue, double.MinValue);

        public Box() { }
        public Box(gPoint a, gPoint b) { AddPoint(a); AddPoint(b); }
        public Box(Box b) { if (b != null && !b.IsEmpty) { mMin = new gPoint(b.mMin); mMax = new gPoint(b.mMax); } }

        public gPoint Min { get => mMin; set => mMin = new gPoint(value); }
        public gPoint Max { get => mMax; set => mMax = new gPoint(value); }

        public bool IsEmpty => mMin.x > mMax.x || mMin.y > mMax.y;
        public bool IsNaN => double.IsNaN(mMin.x) || double.IsNaN(mMin.y) || double.IsNaN(mMax.x) || double.IsNaN(mMax.y)
                             || double.IsNaN(mMin.z) || double.IsNaN(mMax.z);

        public double Left => mMin.x;
        public double Right => mMax.x;
        public double Bottom => mMin.y;
        public double Top => mMax.y;
        public double Width => IsEmpty ? 0 : mMax.x - mMin.x;
        public double Height => IsEmpty ? 0 : mMax.y - mMin.y;
        public double Thickness => IsEmpty ? 0 : mMax.z - mMin.z;

        public gPoint LowerRight => new gPoint(mMax.x, mMin.y, mMin.z);
        public gPoint UpperLeft => new gPoint(mMin.x, mMax.y, mMin.z);
        public gPoint MidPoint => new gPoint((mMin.x + mMax.x) / 2, (mMin.y + mMax.y) / 2, (mMin.z + mMax.z) / 2);

        public void Empty()
        {
            mMin = new gPoint(double.MaxValue, double.MaxValue, double.MaxValue);
            mMax = new gPoint(double.MinValue, double.MinValue, double.MinValue);
        }

        public void AddPoint(double x, double y, double z)
        {
            if (x < mMin.x) mMin.x = x;
            if (y < mMin.y) mMin.y = y;
            if (z < mMin.z) mMin.z = z;
            if (x > mMax.x) mMax.x = x;
            if (y > mMax.y) mMax.y = y;
            if (z > mMax.z) mMax.z = z;
            if (double.IsNaN(x)) mMin.x = mMax.x = x;
            if (double.IsNaN(y)) mMin.y = mMax.y = y;
        }
        public void AddPoint(gPoint p) { if (p != null) AddPoint(p.x, p.y, p.z); }
        public void AddBox(Box b)
        {
            if (b == null || b.IsEmpty) return;
            AddPoint(b.mMin);
            AddPoint(b.mMax);
        }

        /// <summary>Replaces the box by the box of its eight transformed corners.</summary>
        public void TransformBy(Matrix mat)
        {
            if (IsEmpty || mat == null) return;
            gPoint a = mMin, b = mMax;
            Empty();
            for (int i = 0; i < 8; i++)
                AddPoint(mat.Transform(new gPoint((i & 1) == 0 ? a.x : b.x, (i & 2) == 0 ? a.y : b.y, (i & 4) == 0 ? a.z : b.z)));
        }

        public bool PointInBox(gPoint p) => !IsEmpty && p.x >= mMin.x && p.x <= mMax.x && p.y >= mMin.y && p.y <= mMax.y;

        /// <summary>True when this box lies inside <paramref name="container"/>.</summary>
        public bool BoxInBox(Box container) => !IsEmpty && container != null && !container.IsEmpty
            && mMin.x >= container.mMin.x && mMax.x <= container.mMax.x && mMin.y >= container.mMin.y && mMax.y <= container.mMax.y;

        public bool BoxIntersects(Box b) => !IsEmpty && b != null && !b.IsEmpty
            && mMin.x <= b.mMax.x && mMax.x >= b.mMin.x && mMin.y <= b.mMax.y && mMax.y >= b.mMin.y;

        public override string ToString() => $"{mMin} - {mMax}";
    }
}
