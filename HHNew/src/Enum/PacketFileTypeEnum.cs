/*
 * Labels file kinds and their failure outcomes for packets. The values are implicit, so reordering
 * members changes the codes noted beside them.
 */
namespace HHNew.Enum
{
    public enum PacketFileTypeEnum
    {
        EventDB,            //="0"
        LibraryDB,          //="1"
        SettingDB,          //="2"
        Photo,              //="3"
        EventDBFail,        //="4"
        PhotoFail,          //="5"
        LibraryDBFail,      //="6"
        SettingDBFail,      //="7"
        Disconnect          //="8"            
    }
}
