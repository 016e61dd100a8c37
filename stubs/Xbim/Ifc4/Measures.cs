// Stand-in for the defined types of Xbim.Ifc4.MeasureResource, Xbim.Ifc4.UtilityResource and
// Xbim.Ifc4.GeometryResource (Xbim.Essentials): measures, labels and index lists. Value is the
// underlying value; the conversions are those the callers use.
using Xbim.Common;
using Xbim.Ifc4.Interfaces;

namespace Xbim.Ifc4.MeasureResource
{
    public readonly struct IfcLengthMeasure(double value) : IExpressValueType, IIfcValue
    {
        private readonly double value = value;
        public object Value => value;
        public static implicit operator double(IfcLengthMeasure m) => m.value;
        public static implicit operator IfcLengthMeasure(double d) => new(d);
        public override string ToString() => value.ToString();
    }

    public readonly struct IfcPositiveLengthMeasure(double value) : IExpressValueType, IIfcValue
    {
        private readonly double value = value;
        public object Value => value;
        public static implicit operator double(IfcPositiveLengthMeasure m) => m.value;
        public static implicit operator IfcPositiveLengthMeasure(double d) => new(d);
        public override string ToString() => value.ToString();
    }

    public readonly struct IfcParameterValue(double value) : IExpressValueType, IIfcValue, IIfcTrimmingSelect
    {
        private readonly double value = value;
        public object Value => value;
        public static implicit operator double(IfcParameterValue m) => m.value;
        public static implicit operator IfcParameterValue(double d) => new(d);
        public override string ToString() => value.ToString();
    }

    public readonly struct IfcPositiveInteger(long value) : IExpressValueType, IIfcValue
    {
        private readonly long value = value;
        public object Value => value;
        public static implicit operator long(IfcPositiveInteger m) => m.value;
        public static implicit operator IfcPositiveInteger(long d) => new(d);
        public override string ToString() => value.ToString();
    }

    public readonly struct IfcBoolean(bool value) : IExpressValueType, IIfcValue
    {
        private readonly bool value = value;
        public object Value => value;
        public static implicit operator bool(IfcBoolean m) => m.value;
        public static implicit operator IfcBoolean(bool b) => new(b);
        public override string ToString() => value.ToString();
    }

    public readonly struct IfcLabel(string value) : IExpressValueType, IIfcValue
    {
        private readonly string value = value ?? "";
        public object Value => value ?? "";
        public static implicit operator string(IfcLabel m) => m.value ?? "";
        public static implicit operator IfcLabel(string s) => new(s);
        public override string ToString() => value ?? "";
    }

    public readonly struct IfcText(string value) : IExpressValueType, IIfcValue
    {
        private readonly string value = value ?? "";
        public object Value => value ?? "";
        public static implicit operator string(IfcText m) => m.value ?? "";
        public static implicit operator IfcText(string s) => new(s);
        public override string ToString() => value ?? "";
    }

    public readonly struct IfcIdentifier(string value) : IExpressValueType, IIfcValue
    {
        private readonly string value = value ?? "";
        public object Value => value ?? "";
        public static implicit operator string(IfcIdentifier m) => m.value ?? "";
        public static implicit operator IfcIdentifier(string s) => new(s);
        public override string ToString() => value ?? "";
    }
}

namespace Xbim.Ifc4.UtilityResource
{
    public readonly struct IfcGloballyUniqueId(string value) : IExpressValueType
    {
        private readonly string value = value ?? "";
        public object Value => value ?? "";
        public static implicit operator string(IfcGloballyUniqueId m) => m.value ?? "";
        public static implicit operator IfcGloballyUniqueId(string s) => new(s);
        public override string ToString() => value ?? "";

        /// <summary>A new id: a Guid in the 22 characters of IFC's base-64 alphabet.</summary>
        public static IfcGloballyUniqueId NewId()
        {
            const string alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_$";
            var n = new System.Numerics.BigInteger(Guid.NewGuid().ToByteArray(), isUnsigned: true);
            var c = new char[22];
            for (int i = 21; i >= 0; i--)
            {
                c[i] = alphabet[(int)(n % 64)];
                n /= 64;
            }
            return new string(c);
        }
    }
}

namespace Xbim.Ifc4.GeometryResource
{
    using Xbim.Ifc4.MeasureResource;

    /// <summary>The IFC4 select of the two placements; P lists their axes.</summary>
    public interface IfcAxis2Placement : IIfcAxis2Placement
    {
        List<IIfcDirection> P { get; }
    }

    /// <summary>A straight segment of an indexed poly curve: 1-based point indices.</summary>
    public readonly struct IfcLineIndex(List<IfcPositiveInteger> value) : IExpressValueType, IIfcSegmentIndexSelect
    {
        public object Value { get; } = value;
        public override string ToString() => string.Join(",", value);
    }

    /// <summary>An arc of an indexed poly curve: start, middle and end point indices (1-based).</summary>
    public readonly struct IfcArcIndex(List<IfcPositiveInteger> value) : IExpressValueType, IIfcSegmentIndexSelect
    {
        public object Value { get; } = value;
        public override string ToString() => string.Join(",", value);
    }
}

namespace Xbim.Ifc2x3.MeasureResource
{
    public readonly struct IfcPositiveLengthMeasure(double value) : IExpressValueType
    {
        private readonly double value = value;
        public object Value => value;
        public static implicit operator double(IfcPositiveLengthMeasure m) => m.value;
        public static implicit operator IfcPositiveLengthMeasure(double d) => new(d);
        public override string ToString() => value.ToString();
    }
}
