/*
 * Implements ISpectrum as a serializable channel count array with an energy-calibration fit and an
 * acquisition time. TotalCount and CPS are recomputed from these on every read.
 */
namespace HHNew.Database.Model
{
    using System;
    using System.Linq;
    using RendaLin.Interface;
    using RendaLin.Object;

    [Serializable]
    public class Spectrum : ISpectrum
    {
        private double[] _Channel = new double[1];

        public Spectrum()
        {
            this.EnCalib_Quadratic = new FittingData();
        }

        /// <summary>
        /// Writes the first three encoeff values into the new fit's Coef; AcqTime stays 0.
        /// </summary>
        public Spectrum(double[] ch, double[] encoeff)
        {
            this.Channel = ch;
            this.EnCalib_Quadratic = new FittingData();
            this.EnCalib_Quadratic.Coef[0] = encoeff[0];
            this.EnCalib_Quadratic.Coef[1] = encoeff[1];
            this.EnCalib_Quadratic.Coef[2] = encoeff[2];
        }

        public Spectrum(double[] ch, FittingData encoeff, string time)
        {
            this.Channel = ch;
            this.EnCalib_Quadratic = encoeff;
            this.AcqTime = Convert.ToDouble(time);

            // An acquisition time of 0 is replaced by 1, so CPS then equals TotalCount.
            if (AcqTime == 0)
            {
                AcqTime = 1;
            }
        }

        public double[] Channel
        {
            get { return this._Channel; }
            set
            {
                this._Channel = value;
            }
        }
        
        // ISpectrum - FittingData
        public FittingData EnCalib_Quadratic { get; set; }

        // ISpectrum - double
        public double TotalCount
        {
            // The sum is truncated to int, so channels holding 1.4 and 2.3 give 3 rather than 3.7.
            get { return (int)this._Channel.Sum(); }
        }

        // ISpectrum - double
        public double AcqTime { get; set; }

        // ISpectrum - double
        public double CPS
        {
            get
            {
                // Needed because the default and two-argument constructors leave AcqTime at 0.
                if (this.AcqTime == 0)
                    return 0;

                return this.TotalCount / this.AcqTime;
            }
        }
    }
}
