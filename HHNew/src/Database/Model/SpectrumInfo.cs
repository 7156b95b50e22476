/*
 * Holds summary statistics for a measurement: average and maximum gamma and neutron values, the
 * probe's average count rate and the probe type text. The default constructor zeroes every number
 * and sets ProbeType to "None".
 */
namespace HHNew.Database.Model
{
    public class SpectrumInfo
    {
        public SpectrumInfo()
        {
            this.AvgGamma = 0;
            this.AvgNeutron = 0;
            this.MaxGamma = 0;
            this.MaxNeutron = 0;
            this.ProbeAvgCps = 0;
            this.ProbeType = "None";
        }

        public SpectrumInfo(double avgGamma, double avgNeutron, double maxGamma, double maxNeutron, double probeAvg, string probeType)
        {
            this.AvgGamma = avgGamma;
            this.AvgNeutron = avgNeutron;
            this.MaxGamma = maxGamma;
            this.MaxNeutron = maxNeutron;
            this.ProbeAvgCps = probeAvg;
            this.ProbeType = probeType;
        }

        public double AvgGamma { get; set; }

        public double AvgNeutron { get; set; }

        public double MaxGamma { get; set; }

        public double MaxNeutron { get; set; }

        public double ProbeAvgCps { get; set; }

        public string ProbeType { get; set; }
    }
}
