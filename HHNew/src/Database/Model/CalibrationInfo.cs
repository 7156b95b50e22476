/*
 * Stores three energy-calibration coefficients in the same order as FittingData.Coef, filled from
 * a fit result, an array or three numbers. EnCoeff hands them back as an array in that order.
 */
namespace HHNew.Database.Model
{
    using System;
    using RendaLin.Object;

    public class CalibrationInfo
    {
        private double _aValue;
        private double _bValue;
        private double _cValue;

        private DateTime _Date = DateTime.MinValue;

        public CalibrationInfo()
        {
            // These built-in coefficients apply when no calibration has been supplied.
            this.aValue = 0.000406432601860099;
            this.bValue = 1.1471516501269;
            this.cValue = 5.40050920069712;
        }

        /// <summary>
        /// Only Coef[0..2] and CreateTime are copied; the FittingData object itself is not kept.
        /// </summary>
        public CalibrationInfo(FittingData value)
        {
            this.Date = value.CreateTime;
            this.aValue = value.Coef[0];
            this.bValue = value.Coef[1];
            this.cValue = value.Coef[2];
        }

        /// <summary>
        /// The array needs at least three elements; any beyond the third are ignored.
        /// </summary>
        public CalibrationInfo(double[] values)
        {
            this.aValue = values[0];
            this.bValue = values[1];
            this.cValue = values[2];
        }

        public CalibrationInfo(double value1, double value2, double value3)
        {
            this.aValue = value1;
            this.bValue = value2;
            this.cValue = value3;
        }

        public DateTime Date { get; set; }

        public double aValue
        {
            get { return this._aValue; }
            set { this._aValue = value; }
        }

        public double bValue
        {
            get { return this._bValue; }
            set { this._bValue = value; }
        }

        public double cValue
        {
            get { return this._cValue; }
            set { this._cValue = value; }
        }

        public double[] EnCoeff
        {
            // Each read builds a new array, so writing into the result leaves the coefficients
            // unchanged.
            get { return new double[] { aValue, bValue, cValue }; }
        }
    }
}
