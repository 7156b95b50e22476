/*
 * NormalDBDataValueItem is one gamma and neutron sample with optional user, location, date, time
 * and coordinates. NormalSpectrumDataViewModel is an observable list of such samples. Its array
 * constructors build one item per second of a day, 86400 in all. Each item gets an "H:M:S" label
 * from GetLabel, which advances hour, minute and second counters owned by the calling loop.
 */
namespace HHNew.Database.Model
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System;

    public class NormalDBDataValueItem
    {
        public string Label { get; set; }

        public double Gamma { get; set; }

        public double Neutron { get; set; }

        public string User { get; set; }

        public string Location { get; set; }

        public string Date { get; set; }

        public DateTime DateTime { get; set; }

        public string Time { get; set; }

        public Coordinates Coordinates { get; set; }

        public NormalDBDataValueItem()
        {
            this.Coordinates = new Coordinates();
        }

        /// <summary>
        /// Leaves Coordinates null, unlike the parameterless constructor.
        /// </summary>
        public NormalDBDataValueItem(string label, double value1, double value2)
        {
            Label = label;
            Gamma = value1;
            Neutron = value2;
        }

        public NormalDBDataValueItem(string label, double value1, double value2, string user, string location, string date, string time, double latitude, double longitude)
        {
            Label = label;
            Gamma = value1;
            Neutron = value2;
            User = user;
            Location = location;
            Date = date;
            // DateTime is parsed from label, not from date and time. A label such as "0:0:5"
            // parses as that time on the current day, and text DateTime.Parse rejects throws
            // FormatException.
            DateTime = System.DateTime.Parse(label);
            Time = time;
            // Coordinates takes longitude first, so the arguments are reordered from this
            // constructor's latitude-then-longitude parameters.
            this.Coordinates = new Coordinates(longitude, latitude);
        }

        public NormalDBDataValueItem(double value1, double value2, string user, string location, string date, string time, string latitude, string longitude)
        {
            Gamma = value1;
            Neutron = value2;
            User = user;
            Location = location;
            Date = date;
            Time = time;
            // Label and DateTime stay unset, and empty coordinate text becomes 0.0.
            this.Coordinates = new Coordinates(longitude, latitude);
            
        }
    }

    public class NormalSpectrumDataViewModel : ObservableCollection<NormalDBDataValueItem>
    {
        public NormalSpectrumDataViewModel()
        {
            this.Clear();
            // Starts with a single zero sample labelled "1".
            NormalDBDataValueItem item = new NormalDBDataValueItem("1", 0, 0);
            item.Gamma = 0;
            item.Neutron = 0;
            this.Add(item);
        }

        public NormalSpectrumDataViewModel(double[] gamma, double[] neutron)
        {
            int hour = 0;
            int minute = 0;
            int sec = 0;
            string label;

            // Both arrays must hold at least 86400 elements or indexing throws; elements beyond
            // that are ignored. The last label produced is "23:59:59".
            for (int i = 0; i < 86400; i++)
            {
                label = GetLabel(ref hour, ref minute, ref sec);

                NormalDBDataValueItem item = new NormalDBDataValueItem(label, gamma[i], neutron[i]);

                this.Add(item);
            }
        }

        public NormalSpectrumDataViewModel(NormalDBDataValueItem[] items)
        {
            int hour = 0;
            int minute = 0;
            int sec = 0;
            string label;

            for (int i = 0; i < 86400; i++)
            {
                label = GetLabel(ref hour, ref minute, ref sec);

                // Passes latitude then longitude to match the item constructor. Items with null
                // Coordinates throw.
                NormalDBDataValueItem item = new NormalDBDataValueItem(label, items[i].Gamma, items[i].Neutron, items[i].User, items[i].Location, items[i].Date, items[i].Time, items[i].Coordinates.Latitude, items[i].Coordinates.Longitude);

                this.Add(item);
            }
        }

        /// <summary>
        /// Appends to whatever is already in the collection; nothing is cleared first.
        /// </summary>
        public void GenerateData(List<NormalDBDataValueItem> dataPoints)
        {
            foreach (NormalDBDataValueItem item in dataPoints)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// Returns the current counter values and then advances the second. Carry happens on the
        /// next call: after "0:0:59" sec is 60, so the next call resets it and returns "0:1:0".
        /// </summary>
        string GetLabel(ref int hour, ref int minute, ref int sec)
        {
            if (sec == 60)
            {
                sec = 0;
                minute = minute + 1;
            }

            if (minute == 60)
            {
                minute = 0;
                hour = hour + 1;
            }

            // No zero padding, so labels look like "1:5:7".
            string time = string.Format("{0}:{1}:{2}", hour, minute, sec);

            sec = sec + 1;
            return time;
        }
    }
}
