/*
 * Gathers the values of one instrument reading: spectrum channels, detector and probe types,
 * neutron value, live time, battery, pile-up, temperature, several voltages, rising levels, label,
 * HV and gain values. Almost every value is a plain get/set property. Probe is the exception: it
 * can only be changed through SetProbleValue, which turns each new reading into the mean of the
 * latest two.
 */
namespace HHNew.Database.Model
{
    using System.Collections.Generic;

    public class HHNewPacketData
    {
        DetectorKind detectorKind;
        double[] channel;
        private string _detectorType;
        private string _probeType;
        private double _probe;
        private double _neutron;
        private double _liveTime;
        private double _battery;
        private double _pileup;
        private double _templerature;
        private double _v1;
        private double _v18;
        private double _v30;
        private double _v33;
        private double _risingHigh;
        private double _risinglow;
        private double _detLabel;
        private double _hvDac;
        private double _gain;
        private double _hvAdc;

        /// <summary>
        /// Window of the most recent probe readings, never longer than two.
        /// </summary>
        private List<double> gmValues = new List<double>();

        /// <summary>
        /// The channel array starts zero-filled at channelSize, but the Channel setter can later
        /// replace it with an array of any length.
        /// </summary>
        public HHNewPacketData(int channelSize)
        {
            this.channel = new double[channelSize];
        }

        public DetectorKind KindDetector
        {
            get { return this.detectorKind; }
            set
            {
                this.detectorKind = value;
            }
        }

        public double[] Channel
        {
            get { return this.channel; }
            set { this.channel = value; }
        }

        public string DetectorType 
        {
            get { return this._detectorType; }
            set { this._detectorType = value; } 
        }

        public string ProbeType
        {
            get { return this._probeType; }
            set { this._probeType = value; }
        }

        /// <summary>
        /// Read-only; Probe stays 0 until SetProbleValue is first called.
        /// </summary>
        public double Probe
        {
            get { return this._probe; }
        }

        /// <summary>
        /// Keeps the last two readings and averages those held: 10 gives 10, then 20 gives 15.
        /// </summary>
        public void SetProbleValue(double value)
        {
            gmValues.Add(value);
            // Dropping the oldest entry keeps the window at two, so after readings 10, 20 and 40
            // it holds 20 and 40 and Probe is 30.
            if (gmValues.Count > 2)
            {
                gmValues.RemoveAt(0);
            }

            double tValue = 0;
            for (int i = 0; i < gmValues.Count; i++)
            {
                tValue += gmValues[i];
            }
            // Count is at least 1 here because a value was just added, so this never divides by
            // zero.
            _probe = tValue / gmValues.Count;
        }

        public double Neutron
        {
            get { return this._neutron; }
            set { this._neutron = value; }
        }

        public double LiveTime
        {
            get { return this._liveTime; }
            set { this._liveTime = value; }
        }

        public double Battery
        {
            get { return this._battery; }
            set { this._battery = value; }
        }

        public double PileUp
        {
            get { return this._pileup; }
            set { this._pileup = value; }
        }

        public double Temperature
        {
            get { return this._templerature; }
            set { this._templerature = value; }
        }

        public double V1
        {
            get { return this._v1; }
            set { this._v1 = value; }
        }

        public double V18
        {
            get { return this._v18; }
            set { this._v18 = value; }
        }

        public double V30
        {
            get { return this._v30; }
            set { this._v30 = value; }
        }

        public double V33
        {
            get { return this._v33; }
            set { this._v33 = value; }
        }

        public double RisingHigh
        {
            get { return this._risingHigh; }
            set { this._risingHigh = value; }
        }

        public double RisingLow
        {
            get { return this._risinglow; }
            set { this._risinglow = value; }
        }

        public double DetLabel
        {
            get { return this._detLabel; }
            set { this._detLabel = value; }
        }

        public double HvDac
        {
            get { return this._hvDac; }
            set { this._hvDac = value; }
        }

        public double Gain
        {
            get { return this._gain; }
            set { this._gain = value; }
        }

        public double HvAdc
        {
            get { return this._hvAdc; }
            set { this._hvAdc = value; }
        }

        public void Reset()
        {

        }
    }
}
