namespace RendaLin.Interface
{
    /// <summary>
    /// Marks a peak's valley pair with its baseline fit.
    /// </summary>
    public interface IPeakValley
    {
    }
}
