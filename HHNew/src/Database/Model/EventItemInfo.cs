/*
 * Holds the metadata of one recorded event: instrument, operator, location, coordinates, detector
 * and library names, comment, times and a list of photo strings. The string constructor parses the
 * times with double.Parse and the date with Convert.ToDateTime. It prefixes "20" to dates whose
 * year part is not four characters long. Date and Time return the timestamp as text on each read.
 */
namespace HHNew.Database.Model
{
    using System;
    using System.Collections.Generic;

    public class EventItemInfo
    {
        private List<string> _PhotoList;

        /// <summary>
        /// Fills every text field except InstrumentID and Comment, and stamps the current local
        /// time.
        /// </summary>
        public EventItemInfo()
        {
            this.DetectorType = "940+";
            this.Manufacture = "GARNOTIX";
            this.InstrumentModel = "HH300";
            this._PhotoList = new List<string>();
            this.Coordinates = new Coordinates();
            this.DateTime = DateTime.Now;

            this.Detector = "NaI_2x2";
            this.Library = "ANSI15_NAI";

            this.UserName = "GARNOTIX";
            this.Location = "GARNOTIX";
        }

        public EventItemInfo(string instrumentType, string manufacture, string instrumentModel, string instrumentID, string username, string location , string[] coordinates, string detector, string library,
                            string comment, string liveTime, string acqTime, string Date)
        {
            this.DetectorType = instrumentType;
            this.Manufacture = manufacture;
            this.InstrumentModel = instrumentModel;
            this.InstrumentID = instrumentID;
            this.UserName = username;
            this.Location = location;
            // Coordinates are used only from a two-element array, read as longitude then latitude.
            // Any other length gives 0, 0.
            if (coordinates.Length == 2)
            {
                this.Coordinates = new Coordinates(coordinates[0], coordinates[1]);
            }
            else
            {
                this.Coordinates = new Coordinates();
            }
            this.Detector = detector;
            this.Library = library;
            this.Comment = comment;
            // acqTime feeds RealTime. double.Parse throws on null or non-numeric text.
            this.RealTime = double.Parse(acqTime);
            this.LiveTime = double.Parse(liveTime);
            // Two-digit years are expanded: "21-03-05 10:00:00" becomes "2021-03-05 10:00:00".
            if (!checkYear(Date))
            {
                this.DateTime = Convert.ToDateTime("20" + Date);
            }
            else
            {
                this.DateTime = Convert.ToDateTime(Date);
            }
            this._PhotoList = new List<string>();
        }

        public bool checkYear(string date)
        {
            if (date.Split('-')[0].Length != 4)
            {
                return false;
            }

            return true;
        }

        public int Event_ID { get; set; }

        public string DetectorType { get; set; }

        public string Manufacture { get; set; }

        public string InstrumentModel { get; set; }

        public string InstrumentID { get; set; }

        public string UserName { get; set; }

        public string Location { get; set; }

        public string Detector { get; set; }

        public string Library { get; set; }

        public string Comment { get; set; }

        public Coordinates Coordinates { get; set; }

        public List<string> PhotoList
        {
            get { return this._PhotoList; }
            set { this._PhotoList = value; }
        }

        public double LiveTime { get; set; }

        public double RealTime { get; set; }

        public DateTime DateTime { get; set; }

        /// <summary>
        /// Derived from DateTime on every read, so it follows later changes to DateTime.
        /// </summary>
        public string Date
        {
            get
            {
                return DateTime.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// In the custom format, ':' is the current culture's time separator rather than a literal
        /// colon.
        /// </summary>
        public string Time
        {
            get
            {
                return DateTime.ToString("HH:mm:ss");
            }
        }
    }
}
