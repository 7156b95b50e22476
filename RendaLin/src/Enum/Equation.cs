namespace RendaLin.Enum
{
    /// <summary>
    /// Curve kind of a fit: a straight line or a quadratic.
    /// </summary>
    public enum Equation
    {
        Linear,
        Quadratic
    }
}
