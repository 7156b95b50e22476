/*
 * Holds a background spectrum as a per-channel count array, with its acquisition time, live time
 * and timestamp. Each constructor that takes an array first allocates the backing buffer to the
 * input length and then assigns through the Channel setter. That setter either copies into the
 * buffer or adopts the caller's array, depending on the array's length. The string-date
 * constructor zero-pads single-character date and time fields before handing the text to
 * Convert.ToDateTime.
 */
namespace HHNew.Database.Model
{
    using System;
    using System.Linq;

    public class BackgroundInfo
    {
        /// <summary>
        /// MinValue stands for "no date". It stays that way when the date text is null, empty or
        /// fails to parse.
        /// </summary>
        private DateTime _Date = DateTime.MinValue;
        private double[] _channel;
        /// <summary>
        /// Both times default to 1 when a constructor does not set them.
        /// </summary>
        private double _acqTime = 1;
        private double _liveTime = 1;

        private int channelSize;

        public BackgroundInfo()
        {

        }

        public BackgroundInfo(int channelSize)
        {
            this.channelSize = channelSize;
            // The buffer must exist before Channel is assigned, because the setter may copy into
            // it element by element.
            this._channel = Enumerable.Repeat(0.0, channelSize).ToArray();

            this.Channel = new double[channelSize];
            Array.Clear(this.Channel, 0, channelSize);
        }

        public BackgroundInfo(string date, double[] chArr, string acqTime, string liveTime)
        {
            // Allocated to the input length so that the Channel setter's copy path has room for
            // every element.
            _channel = new double[chArr.Length];

            if (date == null || date.Equals(""))
            {
                this.Date = DateTime.MinValue;
            }
            else
            {
                // Any missing piece throws inside this block, for example no 'T' or fewer than
                // three time fields. The exception is swallowed, so Date keeps MinValue while the
                // channels and times are still set.
                try
                {
                    // Worked example: "2021-3-05T9:7:2.5" splits on '-' into "2021", "3" and
                    // "05T9:7:2.5", and the month becomes "03".
                    string[] preDate = date.Split('-');

                    if (preDate[1].Length == 1)
                    {
                        preDate[1] = $"0{preDate[1]}";
                    }

                    if (preDate[2].Length == 1)
                    {
                        preDate[2] = $"0{preDate[2]}";
                    }

                    date = string.Join("-", preDate);

                    // Fractional seconds after '.' are split off so the padding below touches only
                    // hours, minutes and seconds. They are rejoined unchanged, which gives
                    // "2021-03-05T09:07:02.5".
                    string[] preDate2 = date.Split('.');

                    string[] preDate3 = preDate2[0].Split('T');

                    string[] preDate4 = preDate3[1].Split(':');

                    if (preDate4[0].Length == 1)
                    {
                        preDate4[0] = $"0{preDate4[0]}";
                    }

                    if (preDate4[1].Length == 1)
                    {
                        preDate4[1] = $"0{preDate4[1]}";
                    }

                    if (preDate4[2].Length == 1)
                    {
                        preDate4[2] = $"0{preDate4[2]}";
                    }

                    preDate3[1] = string.Join(":", preDate4);
                    preDate2[0] = string.Join("T", preDate3);
                    date = string.Join(".", preDate2);

                    if (!checkYear(date))
                    {
                        this.Date = Convert.ToDateTime(date);
                    }
                    else
                    {
                        this.Date = Convert.ToDateTime(date);
                    }
                }
                catch (Exception)
                {

                }
            }

            this.Channel = chArr;

            this.AcqTime = Convert.ToDouble(acqTime);
            this.LiveTime = Convert.ToDouble(liveTime);
        }
        public BackgroundInfo(DateTime date, double[] chArr, string acqTime, string liveTime)
        {
            _channel = new double[chArr.Length];
            this.Date = date;

            this.Channel = chArr;

            this.AcqTime = Convert.ToDouble(acqTime);
            this.LiveTime = Convert.ToDouble(liveTime);
        }

        /// <summary>
        /// The single integer time is used for both AcqTime and LiveTime, so the two are equal.
        /// </summary>
        public BackgroundInfo(double[] chArr, int acqTime)
        {
            _channel = new double[chArr.Length];
            this.Channel = chArr;
            this.AcqTime = acqTime;
            this.LiveTime = acqTime;
        }

        public DateTime Date
        {
            get { return this._Date; }
            set { this._Date = value; }
        }

        public double[] Channel
        {
            get { return this._channel; }
            set
            {
                // Arrays shorter than DEFAULT_SPECTRUM_SIZE are copied into the existing buffer,
                // which must be at least as long as the input. Longer or equal arrays are stored
                // by reference, so later edits by the caller show through.
                if (value.Length < RendaLin.Object.Spectrum.DEFAULT_SPECTRUM_SIZE)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        this._channel[i] = value[i];
                    }
                }
                else
                {
                    this._channel = value;
                }
            }
        }

        public double AcqTime
        {
            get { return this._acqTime; }
            set { this._acqTime = value; }
        }

        public double LiveTime
        {
            get { return this._liveTime; }
            set { this._liveTime = value; }
        }

        /// <summary>
        /// Returns true only when the text before the first '-' is exactly four characters:
        /// "2021-03-05" gives true and "21-03-05" gives false.
        /// </summary>
        public bool checkYear(string date)
        {
            if (date.Split('-')[0].Length != 4)
            {
                return false;
            }

            return true;
        }
    }
}
