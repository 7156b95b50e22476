namespace RendaLin.Interface
{
    /// <summary>
    /// Marks an X/Y point.
    /// </summary>
    public interface IAxisPoint<T> where T : struct
    {
    }
}
