namespace RendaLin.API.Interface
{
    /// <summary>
    /// Measurement state; a start frame is only sent while paused.
    /// </summary>
    public enum TransferStatusEnum
    {
        Pause
    }
}
