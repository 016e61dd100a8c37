/*
 * Counts a null container, or one whose Bewehrungen are null or empty, as empty.
 */
using Melmeren;
namespace ZalreTix
{
    public static class ErweiterungenImportIFC
    {
        public static bool IsNullOrEmptyBisBewehrungen(this IfcDateiliescontainer container) => container == null || container.Bewehrungen.IsNullOrEmpty();
    }
}
