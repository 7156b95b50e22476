/*
 * Detector family codes start at one, so the default zero matches no member.
 */
namespace HHNew.Database.Model
{
    public enum DetectorKind
    {
        NAI = 1,
        CeBr = 2,
        CLLBC = 3,
        CLYC = 4
    }
}
