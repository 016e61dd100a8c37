using Melmeren;

namespace ZalbeVel
{
    public static partial class BamLageGrundbewParamsExts
    {
        /// <summary>Sets the outer flag of this layer only, leaving the crossing layer as it is.</summary>
        public static void SetGanzaussen(this BamLageGrundbewParams bew, bool ganzaussen)
        {
            BamLageGrundbewParams? keineQuerlage = null;
            bew.SetGanzaussen(ganzaussen, ref keineQuerlage);
        }
    }
}
