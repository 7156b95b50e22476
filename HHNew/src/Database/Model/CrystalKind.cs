/*
 * Names detector crystal types with explicit integer codes. The codes are neither in declaration
 * order nor contiguous, so any conversion to or from int must use these values, not member
 * positions.
 */
namespace HHNew.Database.Model
{
    public enum CrystalKind
    {
        NaI_3x3 = 12,
        NaI_2x2_HH300 = 13,
        NaI_1_5x1_5 = 14,
        NaI_2x4x16 = 15,
        CeBr_3x3 = 42,
        CeBr_2x2 = 27,
        CeBr_1_5x1_5 = 10,
        LaBr_3x3 = 43,
        LaBr_2x2 = 28,
        LaBr_1_5x1_5 = 11,
        NaI_3x5x16 = 26,
        NaI_1x1 = 29,
        NaI_2x3 = 30,
        NaI_4x4x16 = 31,
        CLYC_2x2 = 303,
        CLYC_1_5x1_5 = 45,
        CLLBC_2x2 = 304,
        CLLBC_1_5x1_5 = 44,
    }
}
