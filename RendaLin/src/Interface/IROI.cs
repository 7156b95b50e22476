namespace RendaLin.Interface
{
    /// <summary>
    /// Marks a channel range.
    /// </summary>
    public interface IROI
    {
    }
}
