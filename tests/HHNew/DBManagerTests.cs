/*
 * Tests DBManager, obtained from GetInstance after Document.CreateObjectDocument, against SQLite
 * files that each test builds before it asserts on what the manager reads back. The tests cover
 * background and calibration loading and saving, event database reset, the isotope library and
 * crystal lookup, two event-table layouts, media, GPS and comments, per-second daily readings, and
 * detector label mapping. Several asserts show that library and crystal data stay in static caches
 * that outlive a new document. Test parallelization is disabled because of this shared state.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using HHNew;
using HHNew.Database;
using HHNew.Database.Model;
using HHNew.Enum;
using RendaLin.Object;
using Xunit;

namespace Tests.HHNew
{
    public class DBManagerTests
    {
        readonly DBManager db;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with a freshly created
        /// document and the shared manager.
        /// </summary>
        public DBManagerTests()
        {
            Document.CreateObjectDocument();
            db = DBManager.GetInstance();
        }

        [Fact]
        public void Background_LoadsTheLatestOrTheGivenDate()
        {
            // LoadBackground and LoadEventBackground take a connection string with the "Data
            // Source=" prefix, while ResetEventDB and loadEventDBList below take the bare file
            // path.
            var file = Path.Combine(Db.NewFolder(), "hh300.sql");
            Db.MakeBackgroundAndCalibration(file);

            var latest = db.LoadBackground("Data Source=" + file);
            // The date here uses a space between date and time; the calibration test below passes
            // the "T" form.
            var first = db.LoadEventBackground("Data Source=" + file, "2020-01-01 10:00:00");

            // Stored counts are padded with zeros to 1024 channels, so the first three values come
            // back and the fourth is 0.
            Assert.Equal(new double[] { 4, 5, 6, 0 }, latest.Channel.Take(4));
            Assert.Equal(1024, latest.Channel.Length);
            Assert.Equal(60, latest.AcqTime);
            Assert.Equal(59, latest.LiveTime);
            Assert.Equal(new DateTime(2020, 2, 1, 10, 0, 0), latest.Date);
            Assert.Equal(new double[] { 1, 2, 3 }, first.Channel.Take(3));
            Assert.Equal(30, first.AcqTime);
        }

        [Fact]
        public void Calibration_LoadsTheLatestOrTheGivenDate_AndSaves()
        {
            var file = Path.Combine(Db.NewFolder(), "hh300.sql");
            Db.MakeBackgroundAndCalibration(file);

            Assert.Equal(new[] { 0.002, 3, 6 }, db.LoadCalibration("Data Source=" + file).EnCoeff);
            Assert.Equal(new[] { 0.001, 2, 5 }, db.LoadEventCalibration("Data Source=" + file, "2020-01-01T10:00:00").EnCoeff);
            // A date that matches no row gives the default CalibrationInfo coefficients, not an
            // exception.
            Assert.Equal(new CalibrationInfo().EnCoeff, db.LoadEventCalibration("Data Source=" + file, "1999").EnCoeff);

            // saveCalibration takes no path and writes to Database/hh300.sql under the application
            // base directory. The file is deleted and rebuilt first so that rows from an earlier
            // run cannot remain.
            var own = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "hh300.sql");
            Directory.CreateDirectory(Path.GetDirectoryName(own));
            File.Delete(own);
            Db.MakeBackgroundAndCalibration(own);
            db.saveCalibration(new FittingData(0.003, 4, 7));

            // The saved coefficients come back as the latest calibration.
            Assert.Equal(new[] { 0.003, 4, 7 }, db.LoadCalibration("Data Source=" + own).EnCoeff);
        }

        [Fact]
        public void ResetEventDB_KeepsOnlyTheLatestCalibrationAndBackground()
        {
            var file = Path.Combine(Db.NewFolder(), "hh300.sql");
            Db.MakeBackgroundAndCalibration(file);
            // The lower-case event and normal tables get one row each, so the reset has something
            // to clear.
            Db.Exec(file, "create table event(_id INTEGER)");
            Db.Exec(file, "create table normal(date TEXT)");
            Db.Exec(file, "insert into event values (@p0)", 1);
            Db.Exec(file, "insert into normal values (@p0)", "2020-01-01");

            db.ResetEventDB(file);

            Assert.Equal(0, Db.Count(file, "event"));
            Assert.Equal(0, Db.Count(file, "normal"));
            Assert.Equal(1, Db.Count(file, "calibration"));
            Assert.Equal(1, Db.Count(file, "background"));
            // An AcqTime of 60, not 30, shows that the background row kept is the later one.
            Assert.Equal(60, db.LoadBackground("Data Source=" + file).AcqTime);
        }

        [Fact]
        public void Library_ReadsLibrariesAndIsotopes()
        {
            Db.MakeLibrary();
            db.reLoadLibraryDB();

            Assert.Equal(new[] { "ANSI15_NAI", "ANSI15_CLLBC" }, db.getLibraryName());
            var cs = db.getIsotopesFromList("ANSI15_NAI").Single();
            Assert.Equal("Cs-137", cs.IsoName);
            // The isotope carries one peak at 661.7 keV with BR 85.1, one unknown peak at 32 and a
            // single minor-peak BR of 5.6.
            Assert.Equal(661.7, cs.Peaks.Single().Energy);
            Assert.Equal(85.1, cs.Peaks.Single().BR);
            Assert.Equal(32, cs.Unknown_Peak.Single().Energy);
            Assert.Equal(new[] { 5.6 }, cs.IsoMinorPeakBR);
            Assert.Equal("IND", cs.Class);
            Assert.Equal("fission product", cs.Comment);
            // Assert.Same requires the cached object itself, not a reloaded copy.
            Assert.Same(cs, db.GetIsotope("ANSI15_NAI", "Cs-137"));

            // A later caller of the shared manager finds the loaded library.
            Document.CreateObjectDocument();
            Assert.Same(cs, DBManager.GetInstance().GetIsotope("ANSI15_NAI", "Cs-137"));

            // An empty name falls back to ANSI15_CLLBC.
            Assert.Equal("K-40", db.getIsotopesFromList("").Single().IsoName);
        }

        [Fact]
        public void Library_AddsAndDeletesLibraries()
        {
            Db.MakeLibrary();
            db.reLoadLibraryDB();

            db.addLibrary("MY_LIB");
            Assert.Contains("MY_LIB", db.getLibraryName());
            Assert.Empty(db.getIsotopesFromList("MY_LIB"));

            db.deleteLibrary("MY_LIB");
            Assert.DoesNotContain("MY_LIB", db.getLibraryName());
            // The IsoLibName table is back to two rows, so deleting a library removes its row from
            // the file as well as from the list.
            Assert.Equal(2, Db.Count(Db.LibraryPath, "IsoLibName"));
        }

        [Fact]
        public void Library_AddsUpdatesAndDeletesIsotopes()
        {
            Db.MakeLibrary();
            db.reLoadLibraryDB();

            db.AddIsotope("ANSI15_NAI", new Isotope { IsoName = "Co-60", Class = "IND", Comment = "new" });
            // A newly added isotope starts with an empty peak list.
            Assert.Empty(db.GetIsotope("ANSI15_NAI", "Co-60").Peaks);

            // Entries built with 0 go to Peaks in the order given (1173.2, then 1332.5), and the
            // entry built with 1 goes to the minor-peak list.
            db.UpdatePeakList("ANSI15_NAI", new Isotope { IsoName = "Co-60" }, new ObservableCollection<IsotopePeakInfo>
            {
                new IsotopePeakInfo(0, 1173.2, 99.9),
                new IsotopePeakInfo(1, 347.1, 0.01),
                new IsotopePeakInfo(0, 1332.5, 99.98),
            });
            var co = db.GetIsotope("ANSI15_NAI", "Co-60");
            Assert.Equal(new[] { 1173.2, 1332.5 }, co.Peaks.Select(p => p.Energy));
            Assert.Equal(new[] { 347.1 }, co.IsoMinorPeakEn);

            // The last argument is the old name; the rename keeps both peaks and takes the new
            // class.
            db.UpdateIsotope("ANSI15_NAI", new Isotope { IsoName = "Co-60m", Class = "MED", Comment = "changed" }, "Co-60");
            var renamed = db.GetIsotope("ANSI15_NAI", "Co-60m");
            Assert.Equal("MED", renamed.Class);
            Assert.Equal(2, renamed.Peaks.Count);

            db.DeleteIsotope("ANSI15_NAI", "Co-60m");
            Assert.Equal(new[] { "Cs-137" }, db.getIsotopesFromList("ANSI15_NAI").Select(i => i.IsoName));
        }

        [Fact]
        public void Crystals_ReadAndLookUpByName()
        {
            Db.MakeLibrary();
            // CrystalList is static, so a lookup through another GetInstance call sees the list
            // assigned here.
            DBManager.CrystalList = db.getCrystalInfoFromDB();

            var crystal = DBManager.GetInstance().getCrystalInfoFromList("NaI_3x3");
            Assert.Equal(12, crystal.Crystal_Number);
            Assert.Equal(new[] { 0.5, 1.2 }, crystal.FWHM);
            Assert.Equal(new double[] { 1, 2, 3, 4, 5 }, crystal.Efficiency_Coefficent);
            Assert.Equal(8, crystal.Wnd_ROI_En);
            Assert.Equal(new[] { "NaI_3x3" }, db.getCrystalStrList());
            // A crystal name that is not in the list gives null.
            Assert.Null(db.getCrystalInfoFromList("LaBr_3x3"));
        }

        /// <summary>
        /// Builds the flat event layout, with 25 columns keyed by _id, and returns its path. Row 1
        /// is fully filled. Row 2 leaves the calibration, background and identification columns
        /// empty and gives neutron values in cps. Row 3 is row 2 with an acquisition time that does
        /// not parse.
        /// </summary>
        internal static string MakeEventDb(string folder, string background)
        {
            var file = Path.Combine(folder, "hh300.sql");
            Db.Exec(file, "create table Event(_id INTEGER, instrument_Model TEXT, location TEXT, date TEXT, date_bg TEXT, acqtime TEXT, bgacqtime TEXT, cali_a TEXT, cali_b TEXT, cali_c TEXT, real_acqtime TEXT, avg_Gamma TEXT, max_Gamma TEXT, avg_Neutron TEXT, min_Neutron TEXT, event_detector TEXT, person_in_charge TEXT, longitude TEXT, latitude TEXT, spectrumview TEXT, background TEXT, identification TEXT, begin TEXT, finish TEXT, comment TEXT)");
            var insert = "insert into Event values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24)";
            // The date "2020-1-2" with begin "9:3:7" must read as 2020-01-02 09:03:07.
            // Identification entries are separated by '|' and their fields by ';'.
            Db.Exec(file, insert, 1, "SN100", "Lab", "2020-1-2", "2020-01-01T10:00:00", "60", "30", "0.001", "2", "5", "58",
                "50 urem/h", "70 urem/h", "NA", "1", "NaI_2x2", "Kim", "127.1", "37.5", "1;2;3;", background,
                "Cs-137;87.5%;0.2 uSv/h;IND|K-40;50%;10 urem/h;NORM|", "9:3:7", "9:4:7", "note");
            Db.Exec(file, insert, 2, "SN100", "Yard", "2020-01-03", "", "30", "", "", "", "", "29",
                "0.5 uSv/h", "0.7 uSv/h", "2 cps", "3 cps", "NaI_2x2", "Lee", "", "", "4;5;6;", "", "", "10:00:00", "10:00:30", "");
            Db.Exec(file, insert, 3, "SN100", "Yard", "2020-01-04", "", "not a number", "", "", "", "", "29",
                "0.5 uSv/h", "0.7 uSv/h", "2 cps", "3 cps", "NaI_2x2", "Lee", "", "", "4;5;6;", "", "", "10:00:00", "10:00:30", "");
            return file;
        }

        [Fact]
        public void LoadEventDBList_ReadsTheHh300Layout()
        {
            // A full background of 1024 values, all 7.
            var background = string.Join(";", Enumerable.Repeat("7", 1024)) + ";";
            var file = MakeEventDb(Db.NewFolder(), background);

            var events = db.loadEventDBList(file);

            // The third row's acquisition time does not parse, so the row is skipped.
            Assert.Equal(new[] { "#1", "#2" }, events.Select(e => e.EventNumber));
            var first = events[0].EventLogInfo;
            // Both "50 urem/h" here and "0.5 uSv/h" in row 2 read as 500, so the two units land on
            // one scale where 0.5 uSv/h is 500. Likewise 0.2 uSv/h reads as 200 and 10 urem/h as
            // 100, and "NA" neutron reads as 0.
            Assert.Equal(500, first.SpectrumInfo.AvgGamma, 9);
            Assert.Equal(700, first.SpectrumInfo.MaxGamma, 9);
            Assert.Equal(0, first.SpectrumInfo.AvgNeutron);
            Assert.Equal(new DateTime(2020, 1, 2, 9, 3, 7), first.EventInfo.DateTime);
            Assert.Equal("SN100", first.EventInfo.InstrumentID);
            // RealTime comes from acqtime (60) and LiveTime from real_acqtime (58); the background
            // time and date come from bgacqtime and date_bg.
            Assert.Equal(60, first.EventInfo.RealTime);
            Assert.Equal(58, first.EventInfo.LiveTime);
            Assert.Equal(60, first.Spectrum.AcqTime);
            Assert.Equal(new double[] { 1, 2, 3 }, first.Spectrum.Channel);
            Assert.Equal(new[] { "Cs-137", "K-40" }, first.FoundIsotopes.Select(i => i.FullName));
            Assert.Equal(new[] { 200, 100.0 }, first.FoundIsotopes.Select(i => Math.Round(i.Doserate, 9)));
            Assert.Equal(87.5, first.FoundIsotopes[0].ConfidenceLevel);
            Assert.Equal(IsotopeClass.NORM, first.FoundIsotopes[1].IsoClassEnum);
            Assert.Equal(new[] { 0.001, 2, 5 }, first.Spectrum.EnCalib_Quadratic.Coef);
            Assert.Equal(30, first.Background.AcqTime);
            Assert.Equal(new DateTime(2020, 1, 1, 10, 0, 0), first.Background.Date);

            var second = events[1].EventLogInfo;
            Assert.Equal(500, second.SpectrumInfo.AvgGamma, 9);
            Assert.Equal(2, second.SpectrumInfo.AvgNeutron);
            Assert.Equal(3, second.SpectrumInfo.MaxNeutron);
            // Empty calibration columns give the default coefficients, and an empty background
            // still yields 1024 channels.
            Assert.Equal(new CalibrationInfo().EnCoeff, second.Calibration.EnCoeff);
            Assert.Equal(1024, second.Background.Channel.Length);
        }

        [Fact]
        public void LoadEventDBList_ReadsTheJoinedLayout()
        {
            // The joined layout keys Event by event_id and links identification, gps and media
            // through event_id_event. It finds calibration and background by their dates, once in
            // "T" form and once with a space.
            var file = Path.Combine(Db.NewFolder(), "EventDB.sql");
            Db.MakeBackgroundAndCalibration(file);
            Db.Exec(file, "create table Event(event_id INTEGER, instrumentModel TEXT, location TEXT, dateBegin TEXT, dateFinish TEXT, liveTime TEXT, realTime TEXT, avgGamma TEXT, maxGamma TEXT, avgNeutron TEXT, maxNeutron TEXT, detector TEXT, user TEXT, spectrum TEXT, comment TEXT, calibration_date_calibration TEXT, background_date_background TEXT)");
            Db.Exec(file, "create table identification(event_id_event INTEGER, isotope TEXT, confidence_level TEXT, doserate TEXT, class TEXT)");
            Db.Exec(file, "create table gps(event_id_event INTEGER, longitude TEXT, latitude TEXT)");
            Db.Exec(file, "create table media(event_id_event INTEGER, filePath TEXT)");
            Db.Exec(file, "insert into Event values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16)",
                4, "SN200", "Gate", "2021-3-4T5:6:7", "2021-3-4T5:7:7", "58", "60", "0.5 uSv/h", "0.7 uSv/h", "2 cps", "3 cps", "NaI_3x3", "Park", "1;2;3;", "",
                "2020-02-01T10:00:00", "2020-02-01 10:00:00");
            Db.Exec(file, "insert into identification values (@p0, @p1, @p2, @p3, @p4)", 4, "Cs-137", "87.5%", "0.2 uSv/h", "IND");
            Db.Exec(file, "insert into identification values (@p0, @p1, @p2, @p3, @p4)", 4, "K-40", "50%", "10 urem/h", "NORM");
            Db.Exec(file, "insert into gps values (@p0, @p1, @p2)", 4, "127.1", "37.5");

            var log = db.loadEventDBList(file).Single().EventLogInfo;

            Assert.Equal(4, log.EventInfo.Event_ID);
            Assert.Equal("SN200", log.EventInfo.InstrumentID);
            Assert.Equal("Park", log.EventInfo.UserName);
            // The unpadded "2021-3-4T5:6:7" must parse to 05:06:07.
            Assert.Equal(new DateTime(2021, 3, 4, 5, 6, 7), log.EventInfo.DateTime);
            Assert.Equal(60, log.EventInfo.RealTime);
            Assert.Equal(58, log.EventInfo.LiveTime);
            Assert.Equal(500, log.SpectrumInfo.AvgGamma, 9);
            Assert.Equal(3, log.SpectrumInfo.MaxNeutron);
            Assert.Equal(new double[] { 1, 2, 3 }, log.Spectrum.Channel);
            Assert.Equal(new[] { "Cs-137", "K-40" }, log.FoundIsotopes.Select(i => i.FullName));
            Assert.Equal(new[] { 200, 100.0 }, log.FoundIsotopes.Select(i => Math.Round(i.Doserate, 9)));
            Assert.Equal(IsotopeClass.NORM, log.FoundIsotopes[1].IsoClassEnum);
            Assert.Equal(new[] { 0.002, 3, 6 }, log.Calibration.EnCoeff);
            Assert.Equal(60, log.Background.AcqTime);
            Assert.Equal(new double[] { 4, 5, 6 }, log.Background.Channel);
            Assert.Equal(127.1, log.EventInfo.Coordinates.Longitude);
        }

        [Fact]
        public void LoadEventDBList_KeepsAShortBackground()
        {
            var events = db.loadEventDBList(MakeEventDb(Db.NewFolder(), "4;5;6;"));

            Assert.Equal(new[] { "#1", "#2" }, events.Select(e => e.EventNumber));
            // A short background stored with the event keeps its three values and is not padded,
            // unlike the empty one above.
            Assert.Equal(new double[] { 4, 5, 6 }, events[0].EventLogInfo.Background.Channel);
        }

        [Fact]
        public void Coordinates_KeepLongitudeAndLatitudeApart()
        {
            var folder = Db.NewFolder();
            var first = db.loadEventDBList(MakeEventDb(folder, "4;5;6;"))[0].EventLogInfo.EventInfo.Coordinates;
            Assert.Equal(127.1, first.Longitude);
            Assert.Equal(37.5, first.Latitude);

            var file = Path.Combine(folder, "normal.sql");
            // Latitude comes before Longitude in this table, yet each value must still land in its
            // own property.
            Db.Exec(file, "create table normal(date TEXT, User TEXT, Location TEXT, Gamma TEXT, Neutron TEXT, Latitude TEXT, Longitude TEXT)");
            Db.Exec(file, "insert into normal values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", "2019-11-11 00:00:01", "Kim", "Lab", "0.12", "3", "37.5", "127.1");
            // The row at 00:00:01 sits at index 1, one slot per second of the day.
            var point = db.getNormalDB("2019-11-11", file)[1].Coordinates;
            Assert.Equal(127.1, point.Longitude);
            Assert.Equal(37.5, point.Latitude);
        }

        [Fact]
        public void EventMediaGpsAndComment_AreReadAndWrittenById()
        {
            var folder = Db.NewFolder();
            var file = Path.Combine(folder, "hh300.sql");
            Db.Exec(file, "create table media(event_id_event INTEGER, filePath TEXT)");
            Db.Exec(file, "create table gps(event_id_event INTEGER, longitude TEXT, latitude TEXT)");
            Db.Exec(file, "create table event(event_id INTEGER, comment TEXT)");
            // Only the file name of each stored path is looked up in the database's folder;
            // photo1.jpg exists there and gone.jpg does not, so only the first is returned.
            Db.Exec(file, "insert into media values (@p0, @p1)", 4, "/storage/emulated/0/SAM/photo1.jpg");
            Db.Exec(file, "insert into media values (@p0, @p1)", 4, "/storage/emulated/0/SAM/gone.jpg");
            Db.Exec(file, "insert into gps values (@p0, @p1, @p2)", 4, "127.1", "37.5");
            Db.Exec(file, "insert into event values (@p0, @p1)", 4, "");
            File.WriteAllText(Path.Combine(folder, "photo1.jpg"), "");

            Assert.Equal(new[] { Path.Combine(folder, "photo1.jpg") }, db.loadEventMedia(file, 4));
            var gps = db.loadGPS("Data Source=" + file, 4);
            Assert.Equal(127.1, gps.Longitude);
            Assert.Equal(37.5, gps.Latitude);
            // An event with no gps row gives longitude 0 rather than an error.
            Assert.Equal(0, db.loadGPS("Data Source=" + file, 5).Longitude);

            // The apostrophe must be stored intact.
            db.updateEventComment(file, 4, "it's checked");
            using (var conn = new System.Data.SQLite.SQLiteConnection("Data Source=" + file))
            {
                conn.Open();
                Assert.Equal("it's checked", new System.Data.SQLite.SQLiteCommand("select comment from event", conn).ExecuteScalar());
            }

            // The flat layout keys its events by _id.
            var flat = MakeEventDb(Db.NewFolder(), "");
            db.updateEventComment(flat, 2, "checked");
            Assert.Equal("checked", db.loadEventDBList(flat)[1].EventLogInfo.EventInfo.Comment);
        }

        [Fact]
        public void GetNormalDB_PutsEachRowAtItsSecondOfTheDay()
        {
            // A row at 12:00:00 belongs at index 12 × 3600 = 43200.
            var file = Path.Combine(Db.NewFolder(), "hh300.sql");
            Db.Exec(file, "create table normal(date TEXT, User TEXT, Location TEXT, Gamma TEXT, Neutron TEXT, Latitude TEXT, Longitude TEXT)");
            Db.Exec(file, "insert into normal values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", "2019-11-11 12:00:00", "Kim", "Lab", "0.12", "3", "37.5", "127.1");

            var day = db.getNormalDB("2019-11-11", file);
            var point = day[43200];

            Assert.Equal(86400, day.Count);
            // Label parts carry no zero padding, so noon reads "12:0:0".
            Assert.Equal("12:0:0", point.Label);
            Assert.Equal(0.12, point.Gamma);
            Assert.Equal("Kim", point.User);
            Assert.Equal("2019-11-11", point.Date);
            // Seconds with no row have a Gamma of 0.
            Assert.Equal(0, day[43201].Gamma);
            // A date with no rows gives a list of a single element.
            Assert.Single(db.getNormalDB("2019-11-12", file));
        }

        [Fact]
        public void DetectorLabels_MapToCrystalNamesAndBack()
        {
            Assert.Equal("CeBr_3x3", db.DetectorLabel_To_CrystalStr("0M"));
            Assert.Equal("0M", db.CrystalStrl_To_DetectorLabel("CeBr_3x3"));
            // An unknown label maps to NaI_4x4x16, and an unknown crystal name maps to "0L".
            Assert.Equal("NaI_4x4x16", db.DetectorLabel_To_CrystalStr("ZZ"));
            Assert.Equal("0L", db.CrystalStrl_To_DetectorLabel("unknown"));
        }
    }
}
