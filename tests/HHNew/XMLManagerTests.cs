/*
 * Round-trips HHNew data through XMLManager, which writes SystemData.xml in the working directory
 * and saves and loads event logs as N42 XML. The constructor moves the working directory to a
 * fresh temp folder and Dispose moves it back, so each test starts with no SystemData.xml until a
 * call creates one. SampleLog builds one fully populated EventLog, with a ramp spectrum, a
 * quadratic calibration and one found isotope; DocumentTests uses it too. Save tests write new
 * temp files and check them by loading them back, by querying the raw XML with XPath, or by
 * deserializing with the N42 model of RadresponderDialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using HHNew.Database;
using HHNew.Database.Model;
using HHNew.Enum;
using FittingData = RendaLin.Object.FittingData;
using Xunit;

namespace Tests.HHNew
{
    public class XMLManagerTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the directory in
        /// force before the move.
        /// </summary>
        readonly string oldDirectory = Environment.CurrentDirectory;
        readonly XMLManager xml = XMLManager.GetInstance();

        public XMLManagerTests()
        {
            // SystemData.xml is read and written in the working directory.
            Environment.CurrentDirectory = Db.NewFolder();
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldDirectory;
        }

        /// <summary>
        /// channels sets the spectrum length, with channel i holding i, so 4 gives 0 1 2 3. The
        /// background always has 1024 channels of 7.
        /// </summary>
        internal static EventLog SampleLog(int channels)
        {
            // The coefficients 0.001, 2, 5 go both into the spectrum's fitting and into
            // CalibrationInfo. The second coordinate string is a latitude-sized value and the
            // first becomes Longitude.
            var log = new EventLog(
                new Spectrum(Enumerable.Range(0, channels).Select(i => (double)i).ToArray(), new FittingData(0.001, 2, 5), "60"),
                new SpectrumInfo(120, 3, 0, 0, 0, "None"),
                new EventItemInfo("940+", "GARNOTIX", "HH300", "SN100", "Kim", "Lab", new[] { "127.1", "37.5" }, "NaI_2x2", "ANSI15_NAI", "", "58", "60", "2020-01-02 03:04:05"),
                new BackgroundInfo(new DateTime(2020, 1, 1, 10, 0, 0), Enumerable.Repeat(7.0, 1024).ToArray(), "30", "29"),
                new CalibrationInfo(0.001, 2, 5),
                new List<FoundIsotope> { new FoundIsotope { FullName = "Cs-137", Class = "IND", ConfidenceLevel = 87.5 } });
            // The event ID is set after construction, so every sample log is event 7 unless a test
            // changes it.
            log.EventInfo.Event_ID = 7;
            return log;
        }

        [Fact]
        public void SystemData_WritesTheSettingsAndUpdatesTheRecalibration()
        {
            // Language 1 and isUnitUrem true are expected to appear in the file as the strings
            // Korean and urem/h.
            var setting = new ProgramSetting { IncrementTime = 20, Language = 1, isUnitUrem = true };
            setting.setPresetTypeByString("Count");
            setting.RecalibrationSettingInfo = new RecalibrationSetting("ANSI15_CLLBC", "CeBr_3x3");

            // A RecalibrationSetting made with no arguments is refused with false.
            Assert.False(xml.updateSystemDataXML(new RecalibrationSetting()));
            Assert.True(xml.updateSystemDataXML(setting));
            var doc = new XmlDocument();
            doc.Load("SystemData.xml");
            // These XPath reads check the file as written, independent of what the loader makes of
            // it.
            Assert.Equal("Count", doc.SelectSingleNode("/Setting/Program/Preset/@Mode").Value);
            Assert.Equal("20", doc.SelectSingleNode("/Setting/Program/IncrementTime").InnerText);
            Assert.Equal("Korean", doc.SelectSingleNode("/Setting/Program/Language").InnerText);
            Assert.Equal("urem/h", doc.SelectSingleNode("/Setting/Program/Unit").InnerText);
            // The Radresponder value attribute and its three list entries are written even though
            // the setting object never set them.
            Assert.Equal("Testing/Training", doc.SelectSingleNode("/Setting/Program/Radresponder/@value").Value);
            Assert.Equal(3, doc.SelectNodes("/Setting/Program/Radresponder/RadresponderList").Count);
            // The recalibration inside ProgramSetting is saved as well, and loadRecalibrationData
            // reads it back.
            Assert.Equal("CeBr_3x3", xml.loadRecalibrationData().Crystal);

            // Passing only a RecalibrationSetting replaces the stored library and crystal.
            Assert.True(xml.updateSystemDataXML(new RecalibrationSetting("ANSI15_NAI", "NaI_2x2")));
            var recal = xml.loadRecalibrationData();
            Assert.Equal("ANSI15_NAI", recal.Library);
            Assert.Equal("NaI_2x2", recal.Crystal);
        }

        [Fact]
        public void EventLog_SavesAndLoadsAsN42()
        {
            var file = Path.Combine(Db.NewFolder(), "event.xml");

            Assert.True(xml.saveEventLogXML(SampleLog(1024), file));
            var log = xml.loadEventLogXML(file);

            Assert.Equal(Enumerable.Range(0, 1024).Select(i => (double)i), log.Spectrum.Channel);
            // AcqTime reads back as 60 from the string "60" the spectrum was built with.
            Assert.Equal(60, log.Spectrum.AcqTime);
            // Coefficients come back in the order given, although the file stores them constant
            // term first.
            Assert.Equal(new[] { 0.001, 2, 5 }, log.Spectrum.EnCalib_Quadratic.Coef);
            Assert.Equal(new[] { 0.001, 2, 5 }, log.Calibration.EnCoeff);
            // AvgGamma is compared to nine decimals because it goes out as the scaled
            // DoseRateValue 0.12 for 120 and comes back through a floating-point conversion.
            Assert.Equal(120, log.SpectrumInfo.AvgGamma, 9);
            Assert.Equal(3, log.SpectrumInfo.AvgNeutron);
            // The last background channel shows all 1024 channels survived the round trip.
            Assert.Equal(7, log.Background.Channel[1023]);
            Assert.Equal(30, log.Background.AcqTime);
            Assert.Equal(29, log.Background.LiveTime);
            Assert.Equal("Cs-137", log.FoundIsotopes.Single().FullName);
            Assert.Equal(87.5, log.FoundIsotopes.Single().ConfidenceLevel);
        }

        [Fact]
        public void EventLog_LoadKeepsTheInstrumentAndTimes()
        {
            var file = Path.Combine(Db.NewFolder(), "event.xml");
            xml.saveEventLogXML(SampleLog(1024), file);

            var info = xml.loadEventLogXML(file).EventInfo;

            // Manufacture is read back as a value fixed in the written file, not one supplied by
            // the sample log.
            Assert.Equal("RenvaRo Corp.", info.Manufacture);
            Assert.Equal("HH300", info.InstrumentModel);
            Assert.Equal("SN100", info.InstrumentID);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), info.DateTime);
            // LiveTime and RealTime come from the strings "58" and "60", and Longitude from the
            // first coordinate string.
            Assert.Equal(58, info.LiveTime);
            Assert.Equal(60, info.RealTime);
            Assert.Equal(127.1, info.Coordinates.Longitude);
        }

        [Fact]
        public void N42_StartTimesCarryAParsableOffset()
        {
            var file = Path.Combine(Db.NewFolder(), "event.xml");
            xml.saveEventLogXML(SampleLog(4), file);
            var content = new XmlDocument();
            // getXMLContent gives the same N42 document as a string, used here to regex-check
            // every StartDateTime.
            content.LoadXml(xml.getXMLContent(SampleLog(4)));

            // The N42 model of RadresponderDialog reads what saveEventLogXML wrote.
            RadresponderDialog.Database.Model.RadInstrumentData data;
            // A second, independent reader must accept the saved file: the XmlSerializer model
            // from RadresponderDialog.
            using (var reader = File.OpenRead(file))
                data = (RadresponderDialog.Database.Model.RadInstrumentData)new System.Xml.Serialization.XmlSerializer(typeof(RadresponderDialog.Database.Model.RadInstrumentData)).Deserialize(reader);

            Assert.Equal("SN100", data.RadInstrumentInformation.RadInstrumentIdentifier);
            // ToLocalTime removes the written offset, so each time equals the local time the log
            // was built with. Measurement 0 is the foreground and measurement 1 the background.
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), data.RadMeasurement[0].StartDateTime.ToLocalTime());
            Assert.Equal(new DateTime(2020, 1, 1, 10, 0, 0), data.RadMeasurement[1].StartDateTime.ToLocalTime());
            Assert.Equal("0 1 2 3", data.RadMeasurement[0].Spectrum.ChannelData);
            Assert.Equal("Cs-137", data.AnalysisResults.NuclideAnalysisResults.Nuclide.Single().NuclideName);
            // Each start time must carry seconds and a signed offset in whole hours.
            foreach (XmlNode start in content.GetElementsByTagName("StartDateTime"))
                Assert.Matches(@"^2020-01-0\dT\d\d:\d\d:\d\d[+-]\d\d:00$", start.InnerText);
        }

        [Fact]
        public void SystemData_DefaultFileHasTheFormTheLoaderReads()
        {
            // In an empty working directory this call leaves a default SystemData.xml behind,
            // which the raw reads below depend on.
            Assert.Equal("NaI_3x3", xml.loadRecalibrationData().Crystal);

            var doc = new XmlDocument();
            doc.Load("SystemData.xml");
            Assert.Equal("10", doc.SelectSingleNode("/Setting/Program/IncrementTime").InnerText);
            Assert.Equal("1000", doc.SelectSingleNode("/Setting/Program/IncrementCount").InnerText);
            // The default file has exactly one Radresponder element, with Sponsor and value
            // attributes.
            var radresponder = doc.SelectNodes("/Setting/Program/Radresponder");
            Assert.Equal(1, radresponder.Count);
            Assert.Equal("RenvaRo", radresponder[0].Attributes["Sponsor"].Value);
            Assert.Equal("Testing/Training", radresponder[0].Attributes["value"].Value);
            Assert.Equal("ANSI15_NAI", xml.loadRecalibrationData().Library);
        }

        [Fact]
        public void EventLog_WithoutCalibrationLoadsAsNull()
        {
            var file = Path.Combine(Db.NewFolder(), "event.xml");
            xml.saveEventLogXML(SampleLog(1024), file);
            var doc = new XmlDocument();
            doc.Load(file);
            var calibration = doc.DocumentElement["EnergyCalibration"];
            // Without CoefficientValues the loader returns null instead of throwing, and a missing
            // file also gives null.
            calibration.RemoveChild(calibration["CoefficientValues"]);
            doc.Save(file);

            Assert.Null(xml.loadEventLogXML(file));
            Assert.Null(xml.loadEventLogXML(Path.Combine(Db.NewFolder(), "missing.xml")));
        }

        [Fact]
        public void GetXMLContent_ReturnsTheN42Document()
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml.getXMLContent(SampleLog(4)));
            var ns = new XmlNamespaceManager(doc.NameTable);
            // Every element lives in the N42 2011 namespace, so XPath needs a prefix bound to it.
            ns.AddNamespace("n", "http://physics.nist.gov/N42/2011/N42");

            Assert.Equal("SAM950", doc.SelectSingleNode("/n:RadInstrumentData/n:RadInstrumentDataCreatorName", ns).InnerText);
            Assert.Equal("SN100", doc.SelectSingleNode("//n:RadInstrumentIdentifier", ns).InnerText);
            // The file stores coefficients constant term first, the reverse of their order in
            // FittingData.
            Assert.Equal("5 2 0.001", doc.SelectSingleNode("//n:CoefficientValues", ns).InnerText);
            // The predicate selects the foreground, since the background measurement also has
            // ChannelData.
            Assert.Equal("0 1 2 3", doc.SelectSingleNode("//n:RadMeasurement[n:MeasurementClassCode='Foreground']/n:Spectrum/n:ChannelData", ns).InnerText);
            // An average gamma of 120 is written as 0.12.
            Assert.Equal("0.12", doc.SelectSingleNode("//n:DoseRateValue", ns).InnerText);
            Assert.Equal("IND", doc.SelectSingleNode("//n:NuclideCategoryDescription", ns).InnerText);
        }
    }
}
