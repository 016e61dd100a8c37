/*
 * Lists event and command kinds; members take implicit integer values in declared order.
 */
namespace ZalbeVel
{
    internal enum eReactor
    {
        /// <summary>
        /// First member, so it is 0 and the default of an unset eReactor.
        /// </summary>
        eBeforeSelect,
        eAfterSelectNU,
        eModify,
        eOthere,
        eBeforeTeppichGen,
        eNextButton,
        eOnAftermodify,
        eDoCheckUmriss,
        eBauteilRFParamsHasChanged,
        eDoSyncbar,
        eRedrawTeppiche,
        eUserCMD_DoTeppich,
        eUserCMD_Check,
        eAfterBewFuOffset,
        eDoMonoSub,
        eNGBModified,
        eDoCheckRecursive,
        eUserDoMonoCommand,
        eDoConvert,
        eUserCMD_rectp,
        eUserCMD_Next,
        /// <summary>
        /// Last member at 21; inserting members earlier shifts every later value.
        /// </summary>
        eBeforeSelect_DoMonoSub
    }
}
