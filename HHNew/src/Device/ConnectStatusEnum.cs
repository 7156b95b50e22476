namespace HHNew.Device
{
    /// <summary>
    /// Link state to the detector; the document starts disconnected.
    /// </summary>
    public enum ConnectStatusEnum
    {
        DISCONNECT
    }
}
