/*
 * End-to-end tests of the IsoLibTransferMTP program, run under Mono as a child process. The
 * constructor lays out an app folder with the executable and its DLL inside MTP_Transfer, and the
 * library, version file and two help videos one level above. Device adds a device folder with
 * Internal storage and optional SAM and SAM_Lib folders. Run starts the program with
 * PORTABLE_DEVICES_ROOT pointing at the devices folder and returns its exit code. Each test then
 * checks the exit code and which SAM_Lib folders changed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.IsoLibTransferMTP
{
    /// <summary>
    /// Runs the built program under Mono, from a folder named MTP_Transfer, against device folders
    /// of the portable-devices stand-in.
    /// </summary>
    public class TransferTests
    {
        readonly string app;
        readonly string devices;

        public TransferTests()
        {
            var root = Tests.HHNew.Db.NewFolder();
            app = Path.Combine(root, "app");
            devices = Path.Combine(root, "devices");
            // The program sits in MTP_Transfer, and the files it sends to the device sit in the
            // parent folder.
            Directory.CreateDirectory(Path.Combine(app, "MTP_Transfer"));
            Directory.CreateDirectory(Path.Combine(app, "HelpVideo"));
            Directory.CreateDirectory(devices);
            foreach (var file in new[] { "IsoLibTransferMTP.exe", "PortableDevices.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(app, "MTP_Transfer", file));
            File.WriteAllText(Path.Combine(app, "SwLibrary.sql"), "library");
            File.WriteAllText(Path.Combine(app, "DB_Version.txt"), "1.2");
            File.WriteAllText(Path.Combine(app, "HelpVideo", "a.mp4"), "a");
            File.WriteAllText(Path.Combine(app, "HelpVideo", "b.mp4"), "b");
        }

        /// <summary>
        /// Always returns the SAM_Lib path, even when samLib is false and that folder was never
        /// made.
        /// </summary>
        string Device(string name, bool sam, bool samLib)
        {
            var storage = Path.Combine(devices, name, "Internal");
            Directory.CreateDirectory(storage);
            if (sam)
                Directory.CreateDirectory(Path.Combine(storage, "SAM"));
            if (samLib)
            {
                Directory.CreateDirectory(Path.Combine(storage, "SAM_Lib"));
                // old.sql marks content already present, so its absence after a run shows the
                // folder was replaced.
                File.WriteAllText(Path.Combine(storage, "SAM_Lib", "old.sql"), "old");
            }
            return Path.Combine(storage, "SAM_Lib");
        }

        int Run()
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "MTP_Transfer", "IsoLibTransferMTP.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["PORTABLE_DEVICES_ROOT"] = devices;
            using (var process = Process.Start(start))
            {
                // Standard output is read to the end before waiting so the child cannot block on a
                // full pipe. The wait is capped at 60 seconds and fails the test if it runs out.
                process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                return process.ExitCode;
            }
        }

        static string[] Names(string folder)
        {
            // Ordinal order puts upper-case names before lower-case ones, which is why
            // DB_Version.txt and SwLibrary.sql come before a.mp4.
            return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void Transfer_ReplacesTheLibraryOnTheDevice()
        {
            var samLib = Device("usb-1", true, true);

            Assert.Equal(0, Run());
            // old.sql is gone; the library, the version file and each help video now sit flat in
            // SAM_Lib.
            Assert.Equal(new[] { "DB_Version.txt", "SwLibrary.sql", "a.mp4", "b.mp4" }, Names(samLib));
            Assert.Equal("library", File.ReadAllText(Path.Combine(samLib, "SwLibrary.sql")));
            // No copy of the library is left beside the executable.
            Assert.False(File.Exists(Path.Combine(app, "MTP_Transfer", "SwLibrary.sql")));
        }

        [Fact]
        public void Transfer_WithoutADeviceExitsOne()
        {
            // The program exits with 1 both when there is no device and when the only device lacks
            // SAM.
            Assert.Equal(1, Run());
            Device("usb-1", false, true);
            Assert.Equal(1, Run());
        }

        [Fact]
        public void Transfer_PassesOverDevicesWithoutSamOrUsb()
        {
            var noSam = Device("usb-a", false, true);
            var notUsb = Device("mtp-b", true, true);
            var chosen = Device("usb-c", true, true);

            // Only usb-c, which has SAM and a usb name, is written to. usb-a lacks SAM and mtp-b
            // does not have a usb name, so both keep old.sql.
            Assert.Equal(0, Run());
            Assert.Equal(new[] { "old.sql" }, Names(noSam));
            Assert.Equal(new[] { "old.sql" }, Names(notUsb));
            Assert.Contains("SwLibrary.sql", Names(chosen));
        }

        [Fact]
        public void Transfer_WithoutSamLibExitsTwo()
        {
            Device("usb-1", true, false);

            // A device with SAM but no SAM_Lib folder gives exit code 2.
            Assert.Equal(2, Run());
        }
    }
}
