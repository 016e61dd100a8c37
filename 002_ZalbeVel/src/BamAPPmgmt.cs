/*
 * One part of a static partial class, holding the upload topic heading.
 */
namespace ZalbeVel
{
    internal static partial class BamAPPmgmt
    {
        internal const string HauptthemaUpload = "Upload ⭲ BamAPP";
    }
}
