// Stands in for the outside CAD component MiviTro: base objects, handles and the XProperty carrier.
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdPrimaries;
using MiviTro.Serialize;

namespace MiviTro.Professional.vdObjects
{
    public interface IvdPrimary { void Update(); }

    /// <summary>Document-wide unique id of an object, written as hex.</summary>
    public sealed class vdHandle
    {
        public ulong Value { get; }
        public vdHandle(ulong value) { Value = value; }
        public vdHandle(string hex) { Value = string.IsNullOrEmpty(hex) ? 0 : Convert.ToUInt64(hex, 16); }

        public string ToStringValue() => Value.ToString("X");
        public override string ToString() => ToStringValue();
        public override bool Equals(object obj) => obj is vdHandle h && h.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
    }

    public class vdObject : IDisposable
    {
        public vdHandle Handle { get; internal set; }
        public virtual void Dispose() { }
    }

    /// <summary>An object that belongs to a document and carries XProperties.</summary>
    public class vdPrimary : vdObject, IvdPrimary
    {
        vdXProperties mXProperties;
        vdDocument mDocument;

        public vdDocument Document => mDocument;
        public bool Deleted { get; set; }

        public vdXProperties XProperties
        {
            get => mXProperties ??= new vdXProperties();
            set => mXProperties = value;
        }
        internal bool HasXProperties => mXProperties != null && mXProperties.Count > 0;

        /// <summary>Sets the owning document without registering a handle there.</summary>
        public void SetUnRegisterDocument(vdDocument doc) => mDocument = doc;

        /// <summary>Sets the owning document and gives the object a handle in it.</summary>
        internal void RegisterIn(vdDocument doc)
        {
            mDocument = doc;
            doc?.RegisterObject(this);
        }

        /// <summary>Recomputes cached data (bounding box) after a change.</summary>
        public virtual void Update() { }
        public void Invalidate() { }

        /// <summary>Copies the settings of <paramref name="from"/> (the XProperties, for figures also layer, colour, ...).</summary>
        public virtual void MatchProperties(vdPrimary from, vdDocument thisdocument)
        {
            if (from == null || from == this) return;
            XProperties.RemoveAll();
            foreach (vdXProperty xp in from.XProperties)
                XProperties.Add(new vdXProperty { Name = xp.Name, PropValue = VdclFormat.CopyValue(xp.PropValue) });
        }

        /// <summary>A copy of this object for <paramref name="doc"/> (through the drawing format's own field list).</summary>
        public virtual vdPrimary Clone(vdDocument doc)
        {
            var copy = VdclFormat.CloneObject(this, doc ?? Document);
            return copy;
        }

        /// <summary>Writes the fields of this object.</summary>
        public virtual void Serialize(Serializer serializer)
        {
            if (Deleted) serializer.Serialize(true, "Deleted");
            if (HasXProperties) serializer.Serialize(XProperties, "XProperties");
        }

        /// <summary>Takes one field back; false for a name this class does not know.</summary>
        public virtual bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            switch (fieldname)
            {
                case "Deleted": Deleted = (bool)value; return true;
                case "XProperties": mXProperties = (vdXProperties)value; return true;
                case "Handle": return true;
            }
            return false;
        }
    }
}
