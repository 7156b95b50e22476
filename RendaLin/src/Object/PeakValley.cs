/*
 * Holds integer Left and Right bounds together with a FittingData fit.
 */
using RendaLin.Interface;

namespace RendaLin.Object
{
    public class PeakValley : IPeakValley,IROI
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public FittingData Fitting { get; set; }

        public double NetCount(ISpectrum spc)
        {
            return 0.0;
        }
    }
}
