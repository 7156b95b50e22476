namespace RendaLin.Interface
{
    /// <summary>
    /// Marks fitted curve data.
    /// </summary>
    public interface IFittingData
    {
    }
}
