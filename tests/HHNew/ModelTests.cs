/*
 * Unit checks of HHNew's model and helper types. Each test builds one object from literal values
 * and asserts what it parses, formats or derives: the semicolon and space formats of
 * StringProcessor, date parsing in BackgroundInfo and EventItemInfo, per-second labels, averaging
 * of probe readings, crystal names and the string setters of ProgramSetting. No test shares state
 * with another.
 */
using System;
using System.Collections.ObjectModel;
using HHNew.Database.Model;
using HHNew.Enum;
using HHNew.Helper.Processor;
using Xunit;

namespace Tests.HHNew
{
    public class ModelTests
    {
        [Fact]
        public void StringProcessor_SplitsJoinsAndNamesFiles()
        {
            var strings = new StringProcessor();
            var peaks = new ObservableCollection<IsotopePeakInfo>
            {
                new IsotopePeakInfo(NcEnumList.IsotopePeakMajority.Major, 661.7, 85.1),
                new IsotopePeakInfo(NcEnumList.IsotopePeakMajority.Minor, 32, 5.6),
            };

            // Only peaks of the requested majority are written, each value followed by a
            // semicolon.
            Assert.Equal("661.7;85.1;", strings.getIsotopePeakString(peaks, NcEnumList.IsotopePeakMajority.Major));
            Assert.Equal("32;5.6;", strings.getIsotopePeakString(peaks, NcEnumList.IsotopePeakMajority.Minor));
            // The trailing semicolon adds no element, and the third argument of 1024 does not pad
            // the result to that length.
            Assert.Equal(new double[] { 1, 2 }, strings.StringToDoubleArrBySplit("1;2;", ';', 1024));
            // Unlike the peak strings, this join puts semicolons only between values.
            Assert.Equal("1;2", strings.ArrToSemiColonString(new double[] { 1, 2 }));
            // The values come out last to first, separated by single spaces.
            Assert.Equal("3 2 1", strings.ArrToSpaceStringReverse(new double[] { 1, 2, 3 }, 3));
            // Everything up to the last backslash is dropped, and a name with no folder passes
            // through unchanged.
            Assert.Equal("b.xml", strings.getFileName(@"C:\a\b.xml"));
            Assert.Equal("b.xml", strings.getFileName("b.xml"));
            // An empty string does not give an empty array; it throws FormatException.
            Assert.Throws<FormatException>(() => strings.StringToDoubleArrBySplit("", ';'));
        }

        [Fact]
        public void BackgroundInfo_PadsTheDateBeforeParsing()
        {
            // Month, day, hour, minute and second all have a single digit here, and the fractional
            // ".25" becomes 250 milliseconds. The acquisition time and live time arrive as
            // strings.
            var bg = new BackgroundInfo("2020-1-2T3:4:5.25", new double[1024], "10", "9");

            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5, 250), bg.Date);
            Assert.Equal(10, bg.AcqTime);
            Assert.Equal(9, bg.LiveTime);

            // A short spectrum is copied into a buffer of its own length.
            Assert.Equal(new double[] { 1, 2 }, new BackgroundInfo(new DateTime(2020, 1, 2), new double[] { 1, 2 }, "10", "9").Channel);
            // The overload taking a number instead of two time strings keeps the same two-element
            // spectrum.
            Assert.Equal(new double[] { 1, 2 }, new BackgroundInfo(new double[] { 1, 2 }, 10).Channel);
        }

        [Fact]
        public void EventItemInfo_ReadsATwoDigitYear()
        {
            // The date string starts with a two-digit year, which is read as a year in the 2000s,
            // and Date gives it back as yyyy-MM-dd.
            var info = new EventItemInfo("940+", "GARNOTIX", "HH300", "SN1", "Kim", "Lab", new string[0], "NaI_2x2", "ANSI15_NAI", "", "58", "60", "20-01-02 10:00:00");

            Assert.Equal(new DateTime(2020, 1, 2, 10, 0, 0), info.DateTime);
            Assert.Equal("2020-01-02", info.Date);
            // An empty coordinate array leaves Longitude at 0 rather than failing.
            Assert.Equal(0, info.Coordinates.Longitude);
        }

        [Fact]
        public void NormalSpectrumDataViewModel_LabelsEverySecondOfTheDay()
        {
            // There are 86,400 points, one for each second of a day. Labels are
            // hours:minutes:seconds without zero padding, so index 61 is 0:1:1.
            var day = new NormalSpectrumDataViewModel(new double[86400], new double[86400]);

            Assert.Equal("0:0:0", day[0].Label);
            Assert.Equal("0:1:1", day[61].Label);
            Assert.Equal("23:59:59", day[86399].Label);
        }

        [Fact]
        public void HHNewPacketData_AveragesTheLastTwoProbeReadings()
        {
            var packet = new HHNewPacketData(1024);

            // Only the two latest readings count: 10 alone gives 10, and after 20 and 30 the
            // result is (20 + 30) / 2 = 25.
            packet.SetProbleValue(10);
            Assert.Equal(10, packet.Probe);
            packet.SetProbleValue(20);
            packet.SetProbleValue(30);
            Assert.Equal(25, packet.Probe);
        }

        [Fact]
        public void DeviceInfor_NamesEachCrystalKind()
        {
            var device = new DeviceInfor("ANSI15_NAI", CrystalKind.LaBr_3x3, DetectorKind.NAI);

            Assert.Equal("LaBr_3x3", device.StrCryptalType());
            // FindCryptalType maps NaI_2x2_HH300 to the shorter name NaI_2x2.
            Assert.Equal("NaI_2x2", DeviceInfor.FindCryptalType(CrystalKind.NaI_2x2_HH300));
        }

        [Fact]
        public void ProgramSetting_ReadsItsStringForms()
        {
            var setting = new ProgramSetting();

            setting.setPresetTypeByString("Count");
            Assert.Equal(SettingEnum.PresetType.Count, setting.PresetType);
            // Preset text that is not recognised falls back to Time.
            setting.setPresetTypeByString("other");
            Assert.Equal(SettingEnum.PresetType.Time, setting.PresetType);
            setting.setLanguageTypeByString("Korean");
            // "Korean" is stored as language number 1.
            Assert.Equal(1, setting.Language);
            setting.setUnitTypeByString("urem/h");
            Assert.Equal("urem/h", setting.Unit);
            setting.setUnitTypeByString("uSv/h");
            // Any unit other than urem/h clears isUnitUrem.
            Assert.False(setting.isUnitUrem);
        }
    }
}
