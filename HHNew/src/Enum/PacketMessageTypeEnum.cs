/*
 * Command kinds for packets, numbered implicitly from zero in order.
 */
namespace HHNew.Enum
{
    public enum PacketMessageTypeEnum
    {
        Sepctrum_Start,
        Spectrum_Stop,
        DB_Reset,
        Factory_Reset
    }
}
