/*
 * Exercises the Document object of HHNew against real files: exporting events to a zip of N42 XML
 * entries, copying database files into and out of a Database folder, forwarding events to
 * subscribers, and keeping program settings. xUnit builds a new class instance for each test. The
 * constructor therefore runs CreateObjectDocument before taking the instance with GetInstance, and
 * creates the Database folder the copy tests write into. The settings test points the working
 * directory at a fresh temp folder and restores it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using HHNew;
using HHNew.Database.Model;
using HHNew.Enum;
using RendaLin.Object;
using Xunit;

namespace Tests.HHNew
{
    public class DocumentTests
    {
        readonly Document doc;
        // Joined as Document joins it: a program's base directory ends in a separator, the test
        // host's does not, so here this is a sibling of the output folder.
        readonly string database = AppDomain.CurrentDomain.BaseDirectory + "Database";

        public DocumentTests()
        {
            Document.CreateObjectDocument();
            doc = Document.GetInstance();
            // The copy tests place their source files here and read target.sql back from here, so
            // the folder must exist before any of them runs.
            Directory.CreateDirectory(database);
        }

        [Fact]
        public void SaveEventXML_ZipsOneN42EntryPerEvent()
        {
            // A second log from the same builder, with its ID changed from 7 to 8, gives two
            // entries that differ only in event number.
            var second = XMLManagerTests.SampleLog(4);
            second.EventInfo.Event_ID = 8;
            var zip = Path.Combine(Db.NewFolder(), "events.zip");

            Assert.True(doc.saveEventXML(new List<EventLog> { XMLManagerTests.SampleLog(4), second }, zip));

            using (var archive = ZipFile.OpenRead(zip))
            {
                // Entries keep list order and are named Event, the event ID, an underscore and the
                // start time with hyphens between every field.
                Assert.Equal(new[] { "Event7_2020-01-02-03-04-05.xml", "Event8_2020-01-02-03-04-05.xml" }, archive.Entries.Select(e => e.FullName));
                // With four channels the spectrum is the ramp 0 to 3, written space-separated in
                // ChannelData.
                using (var reader = new StreamReader(archive.Entries[0].Open()))
                    Assert.Contains("<ChannelData>0 1 2 3</ChannelData>", reader.ReadToEnd());
            }
        }

        [Fact]
        public void CopySendDB_CopiesTheChosenDatabaseAsTarget()
        {
            // The two files hold different text, so whatever target.sql contains shows which one
            // was copied.
            File.WriteAllText(Path.Combine(database, "SwLibrary.sql"), "library");
            File.WriteAllText(Path.Combine(database, "setup.sql"), "setup");

            // LibraryDB picks SwLibrary.sql and SettingDB picks setup.sql, each overwriting
            // target.sql in turn. Photo has no database and returns false.
            Assert.True(doc.CopySendDB(PacketFileTypeEnum.LibraryDB));
            Assert.Equal("library", File.ReadAllText(Path.Combine(database, "target.sql")));
            Assert.True(doc.CopySendDB(PacketFileTypeEnum.SettingDB));
            Assert.Equal("setup", File.ReadAllText(Path.Combine(database, "target.sql")));
            Assert.False(doc.CopySendDB(PacketFileTypeEnum.Photo));

            var usb = Db.NewFolder();
            // CopySendDBtoUSB copies setup.sql into the given folder and returns false when that
            // folder does not exist.
            Assert.True(doc.CopySendDBtoUSB(usb));
            Assert.Equal("setup", File.ReadAllText(Path.Combine(usb, "setup.sql")));
            Assert.False(doc.CopySendDBtoUSB(Path.Combine(usb, "missing")));
        }

        [Fact]
        public void CopyEventDB_TakesTheLastLoadedEventsDatabase()
        {
            var folder = Db.NewFolder();
            File.WriteAllText(Path.Combine(folder, "hh300.sql"), "events");
            // CopyEventDB takes the events database from LastLoadedEventPath and places a copy of
            // the same name in the Database folder.
            doc.LastLoadedEventPath = folder;

            Assert.True(doc.CopyEventDB());
            Assert.Equal("events", File.ReadAllText(Path.Combine(database, "hh300.sql")));
        }

        [Fact]
        public void Events_ReachTheirSubscribers()
        {
            var seen = new List<object>();
            // Handlers record the sender, so the expected list shows what each raise passes as its
            // sender.
            doc.SelectedEventChanged += (s, e) => seen.Add(s);
            doc.LoadSettingEvent += (s, e) => seen.Add("settings");
            doc.CallColoringROIEvent += (s, e) => seen.Add(s);
            doc.ReceiveBackgroundValue += (s, e) => seen.Add(s);
            var log = new EventLog();
            var isotopes = new List<Isotope>();

            doc.SelectedEventLog = log;
            // Assigning null adds nothing to seen, so only the non-null assignment raised
            // SelectedEventChanged.
            doc.SelectedEventLog = null;
            doc.LoadSettingEventExcute();
            doc.ColoringROI(isotopes);
            // This event passes the boolean true as its sender, the fourth expected item.
            doc.CallReceiveBackgroundValueEvent();

            Assert.Equal(new object[] { log, "settings", isotopes, true }, seen);
        }

        [Fact]
        public void ProgramSetting_IsKeptOnlyAfterTheFileIsWritten()
        {
            var old = Environment.CurrentDirectory;
            // Both save calls write SystemData.xml in the working directory, so the directory is
            // moved to an empty temp folder first.
            Environment.CurrentDirectory = Db.NewFolder();
            try
            {
                var setting = new ProgramSetting();
                Assert.True(doc.updateProgramSetting(setting));
                Assert.True(doc.saveRecalibration(new RecalibrationSetting("ANSI15_CLLBC", "CeBr_3x3")));

                // getSystemData returns the very object given to updateProgramSetting, and its
                // RecalibrationSettingInfo now reflects the later saveRecalibration.
                Assert.Same(setting, doc.getSystemData());
                Assert.Equal("CeBr_3x3", doc.getSystemData().RecalibrationSettingInfo.Crystal);
                // Reading back through XMLManager shows the library reached the file and not only
                // the object in memory.
                Assert.Equal("ANSI15_CLLBC", global::HHNew.Database.XMLManager.GetInstance().loadRecalibrationData().Library);
            }
            finally
            {
                Environment.CurrentDirectory = old;
            }
        }
    }
}
