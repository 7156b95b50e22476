using System.Collections.Generic;
using RendaLin.Object;

namespace RendaLin.Anlaysis.NcMath
{
    public static class CurveFittingFactory
    {
        /// <summary>
        /// Evaluates the polynomial whose coefficients are stored highest power first: {a, b, c}
        /// gives a*x^2 + b*x + c and {slope, intercept} gives slope*x + intercept.
        /// </summary>
        public static double ToFittedAxisY_Value_Equation(double x, double[] coef)
        {
            double result = 0;
            for (int i = 0; i < coef.Length; i++)
            {
                result = result * x + coef[i];
            }
            return result;
        }

        /// <summary>
        /// The quadratic through three points, X being the channel and Y the energy.
        /// </summary>
        public static FittingData QuadraticFitting(AxisPoint p1, AxisPoint p2, AxisPoint p3)
        {
            return AnalysisSpectrum.EnergyCalibration3Point(
                new List<double> { p1.X, p2.X, p3.X },
                new List<double> { p1.Y, p2.Y, p3.Y });
        }
    }
}
