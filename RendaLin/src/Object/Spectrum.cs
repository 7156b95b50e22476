/*
 * Counts per channel, 1024 channels by default, along with acquisition time, an optional
 * measurement date and an energy calibration fit. The + and - operators combine two spectra
 * channel by channel and add or subtract their acquisition times. Both work on a serializer-made
 * copy of the left operand, so neither input changes. Helpers sum or copy a channel range and
 * parse a delimited string into values.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

using RendaLin.Interface;

namespace RendaLin.Object
{
    [Serializable]
    public class Spectrum : ICloneable, ISpectrum
    {
        public static readonly int DEFAULT_SPECTRUM_SIZE = 1024;

        public TimeSpan AcqTime { get; set; }

        public DateTime? MeasurementDate { get; set; } = null;

        public int ChannelSize { get { return _channel.Length; } }

        public double[] Channel
        {
            get { return _channel; }
            set { _channel = value; }
        }
        
        /// <summary>
        /// Throws InvalidOperationException on a spectrum with zero channels.
        /// </summary>
        public double Max
        {
            get { return _channel.Max(); }
        }

        public FittingData EnCalib_Quadratic
        {
            get { return _EnCalib; }
            set { _EnCalib = value; }
        }

        public double TotalCount
        {
            get
            {
                return Channel.Sum();
            }
        }

        /// <summary>
        /// Declared without an access modifier, so it is private to this class.
        /// </summary>
        double this[int index]
        {
            get { return Channel[index]; }
            set { Channel[index] = value; }
        }

        /// <summary>
        /// A null left operand returns spc2 itself rather than a copy, and a size mismatch returns
        /// null. For example, [1,2] + [3,4] gives [4,6], and acquisition times of 10 s and 5 s give
        /// 15 s. Everything except channels and AcqTime comes from the clone of spc1.
        /// </summary>
        public static Spectrum operator +(Spectrum spc1, Spectrum spc2)
        {
            if (spc1 == null) return spc2;
            else if (!(spc1.ChannelSize == spc2.ChannelSize)) return null;

            int iSize = spc2.ChannelSize;
            Spectrum spc = spc1.Clone() as Spectrum;
            for (int i = 0; i < iSize; i++)
            {
                spc.Channel[i] = spc1.Channel[i] + spc2.Channel[i];
            }
            spc.AcqTime += spc2.AcqTime;
            return spc;
        }

        /// <summary>
        /// Same rules as addition, but a null left operand gives the right one negated; counts can
        /// go negative, and so can AcqTime.
        /// </summary>
        public static Spectrum operator -(Spectrum spc1, Spectrum spc2)
        {
            if (spc1 == null) return new Spectrum(spc2.ChannelSize) - spc2;
            else if (!(spc1.ChannelSize == spc2.ChannelSize)) return null;

            int iSize = spc2.ChannelSize;
            Spectrum spc = spc1.Clone() as Spectrum;
            for (int i = 0; i < iSize; i++)
            {
                spc.Channel[i] = spc1.Channel[i] - spc2.Channel[i];
            }
            spc.AcqTime -= spc2.AcqTime;
            return spc;
        }

        ///////////////////////////////////////////////////////////////////////

        FittingData _EnCalib = null;

        /// <summary>
        /// Each instance starts with 1024 zero channels; the sized and copying constructors then
        /// replace this array.
        /// </summary>
        double[] _channel = new double[DEFAULT_SPECTRUM_SIZE];
        
        public Spectrum() { }

        public Spectrum(int ChannelSize) : this()
        {
            this.Channel = new double[ChannelSize];
        }

        /// <summary>
        /// Shares iSpc's channel array and calibration object instead of copying them. AcqTime and
        /// MeasurementDate are not taken over.
        /// </summary>
        public Spectrum(ISpectrum iSpc) : this()
        {
            this.Channel = iSpc.Channel;
            this.EnCalib_Quadratic = iSpc.EnCalib_Quadratic;
        }

        /// <summary>
        /// Round-trips through DataContractSerializer in memory. The + and - operators cast this
        /// result and use it as their output.
        /// </summary>
        public object Clone()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                if (this.GetType().IsSerializable)
                {
                    DataContractSerializer serializer = new DataContractSerializer(this.GetType());
                    serializer.WriteObject(stream, this);
                    stream.Position = 0;
                    return serializer.ReadObject(stream);
                }
                return null;
            }
        }

        /// <summary>
        /// Only an exactly empty string returns an empty array. Null throws at Trim, and text that
        /// is only whitespace trims to "", splits into one empty element, and makes float.Parse
        /// throw. A trailing delimiter also leaves an empty last element. Values go through float,
        /// so "0.1" is stored as about 0.10000000149.
        /// </summary>
        public static double[] StringToDoubleArray(string data, char index)
        {
            if (data == "") return new double[0];

            data = data.Trim();

            var strArr = data.Split(new String[] { index.ToString() },StringSplitOptions.None);

            double[] result = new double[strArr.Length];

            for (int i = 0, end = strArr.Length; i < end; i++)
            {
                result[i] = float.Parse(strArr.ElementAt(i));
            }

            return result;
        }

        /// <summary>
        /// Sums channels start through end, inclusive; for example, NetCount(2,4) adds channels 2,
        /// 3 and 4. When end is at or past the channel count, the loop breaks at once and returns
        /// 0. A start greater than end also gives 0, and a negative start throws.
        /// </summary>
        public double NetCount(int start, int end)
        {
            double netCount = 0.0f;
            for (int i = start; i < end + 1; i++)
            {
                if (end < Channel.Length)
                {
                    netCount += Channel[i];
                }
                else break;
            }
            return netCount;
        }

        /// <summary>
        /// Copies channels start through end, inclusive, into a new array. A start greater than end
        /// gives an empty array, and an index outside the channel array throws.
        /// </summary>
        public double[] NetChannel(int start,int end)
        {
            double[] arrNetCh = new double[Math.Max(0, end - start + 1)];

            for (int i = start; i < end + 1; i++)
            {
                arrNetCh[i-start] = Channel[i];
            }
            return arrNetCh;
        }

        public float ToEnergy(int Channel)
        {
            return 0.0f;
        }

        public float ToChannel(float Energy)
        {
            return 0.0f;
        }

        public double ToFittedValue(double Value)
        {
            return 0.0;
        }
    }
}
