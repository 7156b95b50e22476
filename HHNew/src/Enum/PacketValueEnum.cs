/*
 * Kinds of values carried in packets, with Fail as the last code.
 */
namespace HHNew.Enum
{
    public enum PacketValueEnum
    {
        CalibrationValue, //="0"
        BackgroundDate,   //="1"
        BackgroundValue,  //="2"
        BackgroundAcqTime,//="3"
        BackgroundRealAcqTime,//="4"
        SerialNumberValue,//="5"
        Fail              //="6"
    }
}
