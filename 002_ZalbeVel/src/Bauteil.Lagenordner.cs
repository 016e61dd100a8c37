using Melmeren;

namespace ZalbeVel
{
    public sealed partial class Bauteil
    {
        /// <summary>The folder of one layer's element files inside this component's folder.</summary>
        internal string Lagenordnerpfad(LageDE lage) => Lagenordnerpfad(Ordnerpfad().AsSpan(), lage);
    }
}
