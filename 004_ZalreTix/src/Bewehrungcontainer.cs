/*
 * Pairs the bar data with base reinforcement parameters built for layer iLage. Clear empties only
 * the bar data and leaves Grundbew as it is.
 */
using Melmeren;

namespace ZalreTix
{
    public class Bewehrungcontainer
    {
        public Stabeisendaten Eisen;
        public BamLageGrundbewParams Grundbew;
        public Bewehrungcontainer(int iLage)
        {
            Eisen = new Stabeisendaten();
            Grundbew = new BamLageGrundbewParams(iLage);
        }
        public void Clear()
        {
            Eisen?.Clear();
        }
    }
}
