/*
 * Loads a spectrum of semicolon-separated counts, fits a quadratic energy calibration from three
 * reference peaks, prints energies for sample channels, then finds the channel nearest 662 keV and
 * the valley around it. Measure then runs a live read against a local TCP server thread that
 * answers a start frame with twelve bytes. Detector turns those twelve bytes into four counts and
 * sets its Received event so that Measure can stop waiting. Measure keeps the order Connect,
 * StartMeasurement, wait, EndMeasurement, Close.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using InTheHand.Net.Sockets;
using RendaLin.Anlaysis;
using RendaLin.API;
using RendaLin.Object;

namespace RendaLin.Example
{
    /// <summary>
    /// The caller's part of a detector link: it makes the client and reads 3-byte counts into
    /// channels.
    /// </summary>
    class Detector : BluetoothService
    {
        /// <summary>
        /// Four channels, each filled from one 3-byte group, so each packet is 12 bytes in all.
        /// </summary>
        public readonly double[] Channels = new double[4];
        /// <summary>
        /// Starts unset and is set only after all four channels of a packet have been read.
        /// </summary>
        public readonly ManualResetEvent Received = new ManualResetEvent(false);

        public Detector()
        {
            // Sets the inherited client field when the object is built, so it exists before
            // Connect is called.
            _bt_clnt = new BluetoothClient();
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked for, so each 3-byte group is read in a
        /// loop until it is complete.
        /// </summary>
        protected override void RecvPacket()
        {
            var buf = new byte[3];
            for (int ch = 0; ch < Channels.Length; ch++)
            {
                // Example: if the first Read returns 2 bytes, the next call asks for 1 byte at
                // offset 2.
                for (int got = 0; got < 3;)
                    got += DataStream.Read(buf, got, 3 - got);
                Channels[ch] = Decode_PacketToCount(buf);
            }
            Received.Set();
        }
    }

    class Program
    {
        /// <summary>
        /// Usage: RendaLinExample.exe spectrum.txt [acquisition seconds]
        /// </summary>
        static void Main(string[] args)
        {
            // args[0] must name the spectrum file, and the acquisition time defaults to 60 s; the
            // calibration starts at coefficients 0, 3, 0, which the print below reads as the ch^2,
            // ch and constant terms.
            var spc = new Spectrum
            {
                Channel = Spectrum.StringToDoubleArray(File.ReadAllText(args[0]), ';'),
                AcqTime = TimeSpan.FromSeconds(args.Length > 1 ? double.Parse(args[1]) : 60),
                EnCalib_Quadratic = new FittingData(0, 3, 0),
            };

            // Rows: energy in keV, first and last channel to search, minimum count rate.
            var fit = AnalysisSpectrum.EnergyCalibration_Cs137(spc, new int[,] { { 32, 5, 25, 5 }, { 662, 200, 260, 5 }, { 1461, 460, 550, 5 } });
            Console.WriteLine("Calibration: E = {0:G6} ch^2 + {1:G6} ch + {2:G6}", fit.Coef[0], fit.Coef[1], fit.Coef[2]);
            foreach (var ch in new[] { 100, 500, 1000 })
                Console.WriteLine("Channel {0,4}: {1,7:F1} keV", ch, fit.ToFittedValue(ch));

            // OrderBy is stable, so when two channels are equally close to 662 keV, First picks
            // the lower channel.
            int cs137 = Enumerable.Range(0, spc.ChannelSize).OrderBy(ch => Math.Abs(fit.ToFittedValue(ch) - 662)).First();
            // The valley is searched on a smoothed copy of the counts, starting from the peak
            // channel.
            var valley = AnalysisSpectrum.FindVally(AnalysisSpectrum.AverageSmoothing(spc.Channel), cs137);
            Console.WriteLine("Cs-137 at channel {0}: valley from {1} to {2}", cs137, valley.Left, valley.Right);

            Measure();
        }

        /// <summary>
        /// Plays the detector on a loopback port, named in the Bluetooth stand-in's setting, and
        /// measures through it.
        /// </summary>
        static void Measure()
        {
            // Port 0 lets the system choose a free port, which is then read back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // DiscoverDevices parses this name=port value, so discovery lists exactly one device,
            // HH300, at the listener's port.
            Environment.SetEnvironmentVariable(BluetoothClient.DevicesSetting, "HH300=" + ((IPEndPoint)listener.LocalEndpoint).Port);
            new Thread(() =>
            {
                // The server accepts one connection and replies only if the first four bytes equal
                // MSG_START; its reply is exactly the 12 bytes that RecvPacket reads, and it reads
                // one more 4-byte frame before closing.
                using (var link = listener.AcceptTcpClient().GetStream())
                {
                    var frame = new byte[4];
                    for (int got = 0; got < 4;)
                        got += link.Read(frame, got, 4 - got);
                    if (frame.SequenceEqual(BluetoothService.MSG_START))
                        link.Write(new byte[] { 0, 0, 120, 0, 0x11, 0x94, 0x01, 0x02, 0x03, 0, 0, 7 }, 0, 12);
                    link.Read(frame, 0, 4);
                }
            }) { IsBackground = true }.Start();

            var detector = new Detector();
            // First throws if no device was discovered.
            var device = detector.GetDeviceList.First();
            Console.WriteLine("Found {0}, connected: {1}", device.DeviceName, detector.Connect(device));
            detector.StartMeasurement();
            // If no packet arrives within 10 s, the code goes on and prints whatever Channels
            // holds, which starts as all zeros.
            detector.Received.WaitOne(TimeSpan.FromSeconds(10));
            detector.EndMeasurement();
            Console.WriteLine("Received counts: {0}", string.Join(" ", detector.Channels));
            detector.Close();
            listener.Stop();
        }
    }
}
