/*
 * Bundles what is stored for one event: spectrum, spectrum statistics, background, energy
 * calibration, event metadata and found isotopes. The default constructor creates empty parts for
 * all of these except Background, which stays null. The full constructor keeps the given objects
 * and copies the isotope list into an ObservableCollection.
 */
namespace HHNew.Database.Model
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class EventLog
    {
        private ObservableCollection<FoundIsotope> _FoundIsotopes;

        public EventLog()
        {
            this.Spectrum = new Spectrum();
            this.SpectrumInfo = new SpectrumInfo();
            this.Calibration = new CalibrationInfo();
            this.EventInfo = new EventItemInfo();
            this.FoundIsotopes = new ObservableCollection<FoundIsotope>();
        }

        public EventLog(Spectrum spc, SpectrumInfo spcInfo, EventItemInfo info, BackgroundInfo bkg, CalibrationInfo calib, List<FoundIsotope> isoList)
        {
            this.Spectrum = spc;
            this.SpectrumInfo = spcInfo;
            this.EventInfo = info;
            this.Background = bkg;
            this.Calibration = calib;
            // The items are shared, but later adds or removes on isoList do not reach
            // FoundIsotopes. A null isoList throws ArgumentNullException.
            this.FoundIsotopes = new ObservableCollection<FoundIsotope>(isoList);
        }

        public Spectrum Spectrum { get; set; }

        public SpectrumInfo SpectrumInfo { get; set; }

        public BackgroundInfo Background { get; set; }

        public CalibrationInfo Calibration { get; set; }

        public EventItemInfo EventInfo { get; set; }

        public ObservableCollection<FoundIsotope> FoundIsotopes
        {
            get { return this._FoundIsotopes; }
            set
            {
                this._FoundIsotopes = value;
            }
        }
    }
}
