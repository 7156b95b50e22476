/*
 * Names the top-level screens; members take implicit values from zero in order.
 */
namespace HHNew.Enum
{
    public enum Menu
    {
        Spectrum,
        EventLog,
        Update,
        Map,
        Mirroring,
        Setting
    }
}
