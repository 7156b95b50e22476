namespace RendaLin.Interface
{
    /// <summary>
    /// Marks a fitted curve that maps a value to its fitted value.
    /// </summary>
    public interface ICurveFitting
    {
    }
}
