/*
 * Defines two small records. IsotopePeakInfo holds one peak's energy, BR value and major/minor
 * flag. RecalibrationPeak pairs a channel number with an energy.
 */
namespace HHNew.Database.Model
{
    using HHNew.Enum;

    public class IsotopePeakInfo
    {
        /// <summary>
        /// Defaults to a Major peak with energy 0 and BR 0.
        /// </summary>
        public IsotopePeakInfo()
        {
            this.Majority = NcEnumList.IsotopePeakMajority.Major;
            this.Energy = 0.0;
            this.BR = 0.0;
        }

        public IsotopePeakInfo(NcEnumList.IsotopePeakMajority major, double en, double br)
        {
            this.Majority = major;
            this.Energy = en;
            this.BR = br;
        }

        public IsotopePeakInfo(int major, double en, double br)
        {
            // Only 0 means Major; every other integer, negatives included, means Minor.
            if (major == 0)
            {
                this.Majority = NcEnumList.IsotopePeakMajority.Major;
            }
            else
            {
                this.Majority = NcEnumList.IsotopePeakMajority.Minor;
            }
            
            this.Energy = en;
            this.BR = br;
        }

        public NcEnumList.IsotopePeakMajority Majority { get; set; }

        public double Energy { get; set; }

        public double BR { get; set; }
    }

    public class RecalibrationPeak
    {
        public RecalibrationPeak()
        {
        }

        public RecalibrationPeak(int ch, double en)
        {
            this.Channel = ch;
            this.Energy = en;
        }

        public int Channel { get; set; }

        public double Energy { get; set; }
    }
}
