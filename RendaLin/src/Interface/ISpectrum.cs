using RendaLin.Object;

namespace RendaLin.Interface
{
    /// <summary>
    /// A spectrum as Spectrum(ISpectrum) copies it: channel counts and the quadratic energy
    /// calibration.
    /// </summary>
    public interface ISpectrum
    {
        double[] Channel { get; set; }
        FittingData EnCalib_Quadratic { get; set; }
    }
}
