/*
 * Outcome of sending a database; success is the default zero value.
 */
namespace HHNew.Enum
{
    public enum PacketSendDBResultEnum
    {
        SuccessSend,       //="0"
        FailSend           //="1"
    }
}
