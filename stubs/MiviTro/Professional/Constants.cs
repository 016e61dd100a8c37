// Stands in for the outside CAD component MiviTro: its constant enumerations (several names per value where the code uses both).
namespace MiviTro.Professional.Constants
{
    public enum VdConstDimType
    {
        dim_Rotated = 0,
        dim_Aligned = 1,
        dim_Angular = 2,
        dim_Diameter = 3,
        dim_Radial = 4,
        dim_Angular3P = 5,
    }

    public enum VdConstFill
    {
        VdFillModeNone = 0,
        VdFillModeSolid = 1, VdFillSolid = 1,
        VdFillModeHollow = 2,
        VdFillModeHatch = 3,
    }

    public enum VdConstHorJust
    {
        vdAlignLeft = 0, Left = 0, vdTextHorLeft = 0, VdTextHorLeft = 0,
        vdAlignCenter = 1, Center = 1, VdTextHorCenter = 1, vdTextHorCenter = 1,
        vdAlignRight = 2, Right = 2, vdTextHorRight = 2, VdTextHorRight = 2,
        vdAlignMiddle = 4, Middle = 4,
    }

    public enum VdConstVerJust
    {
        vdAlignBaseLine = 0, vdTextVerBaseLine = 0,
        vdAlignBottom = 1, Below = 1, vdTextVerBottom = 1,
        vdAlignMiddle = 2, vdTextVerMid = 2,
        vdAlignTop = 3, vdTextVerTop = 3,
    }

    public enum VdConstInters
    {
        VdIntOnBothOperands = 0, vdIntersectON = 0,
        VdIntExtendThis = 1,
        VdIntExtendArg = 2,
        VdIntExtendBoth = 3,
    }

    /// <summary>Line weights in hundredths of a millimetre (as in DXF).</summary>
    public enum VdConstLineWeight
    {
        LW_BYLAYER = -1,
        LW_BYBLOCK = -2,
        LW_DEFAULT = -3, Default = LW_DEFAULT,
        LW_0 = 0,
        LW_5 = 5,
        LW_9 = 9,
        LW_13 = 13,
        LW_15 = 15,
        LW_18 = 18,
        LW_20 = 20,
        LW_25 = 25, lnWt025 = 25,
        LW_30 = 30,
        LW_35 = 35,
        LW_40 = 40,
        LW_50 = 50,
        LW_53 = 53,
        LW_60 = 60,
        LW_70 = 70,
        LW_80 = 80,
        LW_90 = 90,
        LW_100 = 100,
        LW_106 = 106,
        LW_120 = 120,
        LW_140 = 140,
        LW_158 = 158,
        LW_200 = 200,
        LW_211 = 211,
    }

    public enum VdConstPlineFlag
    {
        PlFlagOPEN = 0,
        PlFlagCLOSE = 1, pliFlagClosed = 1, PlineClose = 1,
    }
}
