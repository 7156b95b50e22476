/*
 * Data record for one spectral peak: energy, ROI bounds, shape and background terms, activity
 * figures and a major-peak flag. It also tests whether an energy lies within a relative window
 * around this peak's Energy. The two-argument constructor copies each argument into two fields:
 * energy into Energy and Peak_Energy, and br into BR and Isotope_Gamma_En_BR.
 */
using System;

namespace RendaLin.Object
{
    public class NcPeak
    {
        public double[] Vally_Coefficients;

        public int Channel { get; set; }
        public double Energy { get; set; }
        public double BR { get; set; }
        public double Peak_Energy { get; set; }
        public double LC { get; set; }
        public double Peak { get; set; }
        public int ROI_Left { get; set; }
        public int ROI_Right { get; set; }
        public double Sigma { get; set; }
        public double PeakEst { get; set; }
        public double Height { get; set; }
        public double BG_a { get; set; }
        public double BG_b { get; set; }
        public double NetCnt { get; set; }
        public double Peak_Uncertainty { get; set; }
        public double True_Energy_keV { get; set; }
        public double BR_Factor { get; set; }
        public double Mesuared_Activty { get; set; }
        public double Peak_MDA { get; set; }
        public double Half_life_time { get; set; }
        public double True_Current_Activity_Bg { get; set; }

        public double Used_for_Boolen { get; set; }
        public double FWHM_Kev { get; set; }
        public double Efficiency { get; set; }
        public double Background_Net_Count { get; set; }
        public double Isotope_Gamma_En_BR { get; set; }
        public double Doserate { get; set; }

        private bool _isMajorPeak = false;
        public bool IsMajorPeak
        {
            get { return _isMajorPeak; }
            set { _isMajorPeak = value; }
        }

        public NcPeak()
        {
            Vally_Coefficients = new double[2];
        }

        public NcPeak(double eng, double br)
        {
            Vally_Coefficients = new double[2];

            this.Energy = eng;

            Peak_Energy = eng;

            BR = br;

            Isotope_Gamma_En_BR = br;

        }

        /// <summary>
        /// Returns a window half-width in percent from a power law of energy, with exponent -0.43
        /// up to 2200 and -0.338 above it. For example, 662 gives 72 × 662^-0.43 ≈ 4.4. The width
        /// jumps from about 2.6 at 2200 to about 5.3 just above it.
        /// </summary>
        private double Get_Roi_window_by_energy2(double Energy)
        {
            if (Energy > 2200) { return 72.0 * Math.Pow(Energy, -0.338); }
            else return 72.0 * Math.Pow(Energy, -0.43);
        }

        /// <summary>
        /// The window is computed from the queried energy, not from this peak's Energy, and both
        /// bounds are strict. For example, with Energy 662 and a query of 680, the window at 680 is
        /// about 4.36 percent, giving a range of about 633 to 691, so 680 matches.
        /// </summary>
        public bool Energy_InWindow(double energy)
        {
            double roi = Get_Roi_window_by_energy2(energy);
            double left = 1 - roi * 0.01;
            double right = 1 + roi * 0.01;

            if (this.Energy * left < energy && this.Energy * right > energy)
            {
                return true;
            }
            return false;
        }
    }
}
