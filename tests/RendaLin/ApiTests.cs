/*
 * Checks the API helpers and BluetoothService of RendaLin using in-memory streams, loopback TCP
 * sockets and a local listener. The Stream and Socket ToObservable extensions give connectable
 * sequences that emit bytes or chunks once Connect runs, and complete at end of input or when the
 * source becomes unreadable. A small INotifyPropertyChanged model tests property observation.
 * BluetoothService is driven through a subclass that decodes 3-byte counts, with BluetoothClient
 * routed to a TCP listener named in the DevicesSetting environment variable, and the test checks
 * the start, GC and end frames the service sends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using InTheHand.Net.Sockets;
using RendaLin.API;
using RendaLin.API.Ext;
using RendaLin.API.Interface;
using RendaLin.Helper.Ext;
using Xunit;

namespace Tests.RendaLin
{
    public class ApiTests
    {
        [Fact]
        public void Stream_ToObservable_EmitsEachByteUntilUnreadable()
        {
            var stream = new MemoryStream(new byte[] { 1, 2, 3 });
            var bytes = new List<byte>();
            bool completed = false;

            // Subscribers attach before Connect. Connect then runs the read loop on the calling
            // thread, so every byte and the completion have been seen by the time it returns.
            var source = stream.ToObservable();
            // Disposing the stream after the third byte makes it unreadable, which ends the
            // sequence with OnCompleted.
            source.Subscribe(b => { bytes.Add(b); if (bytes.Count == 3) stream.Dispose(); }, () => completed = true);
            source.Connect();

            Assert.Equal(new byte[] { 1, 2, 3 }, bytes);
            Assert.True(completed);

            // The end of a stream that stays readable completes the sequence too.
            var open = new MemoryStream(new byte[] { 4 }).ToObservable();
            var last = new List<byte>();
            open.Subscribe(last.Add);
            // Connect runs on a separate task with a 10-second limit, so a loop that never ends
            // fails the test instead of hanging it.
            Assert.True(Task.Run(() => open.Connect()).Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(new byte[] { 4 }, last);
        }

        [Fact]
        public void Stream_ToObservable_EmitsChunksOfTheBufferSize()
        {
            var stream = new MemoryStream(new byte[] { 1, 2, 3 });
            int read = 0;

            // With a buffer of 2, the three bytes arrive as a full chunk and then a one-byte chunk
            // sized to what was read.
            var chunks = stream.ToObservable(2)
                .Do(c => { read += c.Length; if (read == 3) stream.Dispose(); })
                .ToList().Timeout(TimeSpan.FromSeconds(10)).Wait();

            Assert.Equal(new byte[] { 1, 2 }, chunks[0]);
            Assert.Equal(new byte[] { 3 }, chunks[1]);

            // At the end of a stream that stays readable the sequence completes.
            var rest = new MemoryStream(new byte[] { 4, 5, 6 }).ToObservable(2).ToList().Timeout(TimeSpan.FromSeconds(10)).Wait();
            // Three bytes give chunks of 2 and 1, then completion at end of stream.
            Assert.Equal(new[] { 2, 1 }, rest.Select(c => c.Length));
        }

        [Fact]
        public void Socket_ToObservable_EmitsEachByteWhileConnected()
        {
            // Port 0 lets the system choose a free port, which LocalEndpoint then reports for the
            // client to connect to.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            using (var peer = listener.AcceptSocket())
            {
                peer.Send(new byte[] { 7, 8 });
                var bytes = new List<byte>();
                bool completed = false;

                var source = socket.ToObservable();
                // Closing the socket after the second byte stops the loop and completes the
                // sequence.
                source.Subscribe(b => { bytes.Add(b); if (bytes.Count == 2) socket.Close(); }, () => completed = true);
                source.Connect();

                Assert.Equal(new byte[] { 7, 8 }, bytes);
                Assert.True(completed);
            }

            // A peer that closes the connection completes the sequence.
            var other = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            other.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            // The peer sends one byte and is then disposed, closing its side, so the next read on
            // other reaches end of stream.
            using (var peer = listener.AcceptSocket())
                peer.Send(new byte[] { 9 });
            var closed = other.ToObservable();
            var got = new List<byte>();
            closed.Subscribe(got.Add);
            Assert.True(Task.Run(() => closed.Connect()).Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(new byte[] { 9 }, got);
            other.Close();
            listener.Stop();
        }

        /// <summary>
        /// Name raises PropertyChanged with a new value, and Other raises it for a different
        /// property without changing Name.
        /// </summary>
        class Model : INotifyPropertyChanged
        {
            string _name = "a";
            public string Name { get { return _name; } set { _name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name")); } }
            public int Other { set { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Other")); } }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        [Fact]
        public void GetPropertyValues_EmitsTheCurrentValueThenEachChange()
        {
            var model = new Model();
            var values = new List<string>();

            // Subscribe emits the current value at once and then each Name change until disposed.
            // The Other notification and the change made after disposal add nothing.
            using (model.Subscribe(m => m.Name, v => values.Add(v)))
            {
                model.Name = "b";
                model.Other = 1;
            }
            model.Name = "c";

            Assert.Equal(new[] { "a", "b" }, values);
            // A selector that does more than read a property is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => model.GetPropertyValues(m => m.Name + "x"));
        }

        /// <summary>
        /// A caller's detector link: reads 3-byte counts into channels, as a library caller does.
        /// </summary>
        class Detector : BluetoothService
        {
            public readonly List<double> Counts = new List<double>();
            /// <summary>
            /// The receive loop sets Received once two counts are stored, so the test thread can
            /// wait for them.
            /// </summary>
            public readonly ManualResetEventSlim Received = new ManualResetEventSlim();

            public Detector()
            {
                _bt_clnt = new BluetoothClient();
            }

            protected override void RecvPacket()
            {
                var buf = new byte[3];
                int got = 0, n;
                // Bytes accumulate in buf until three have arrived, since one Read may return
                // fewer. A Read of 0 at end of stream ends the loop.
                while ((n = DataStream.Read(buf, got, 3 - got)) > 0)
                {
                    got += n;
                    if (got < 3)
                        continue;
                    got = 0;
                    lock (Counts)
                        Counts.Add(Decode_PacketToCount(buf));
                    if (Counts.Count == 2)
                        Received.Set();
                }
            }
        }

        /// <summary>
        /// A NetworkStream read may return fewer bytes than asked for, so this loops until exactly
        /// length bytes are in hand.
        /// </summary>
        static byte[] ReadFrame(NetworkStream stream, int length)
        {
            var frame = new byte[length];
            int got = 0;
            while (got < length)
                got += stream.Read(frame, got, length - got);
            return frame;
        }

        [Fact]
        public void BluetoothService_MeasuresThroughTheDeviceLink()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The setting maps a device name to a port, here the listener's, so the device list
            // contains that single entry.
            Environment.SetEnvironmentVariable(BluetoothClient.DevicesSetting, "HH300=" + ((IPEndPoint)listener.LocalEndpoint).Port);
            var service = new Detector();
            try
            {
                var device = service.GetDeviceList.Single();
                Assert.Equal("HH300", device.DeviceName);
                // Without a connection, StartMeasurement returns false.
                Assert.False(service.StartMeasurement());

                Assert.True(service.Connect(device));
                Assert.Equal(ConnectStatusEnum.Connected, service.CnntStatus);
                using (var peer = listener.AcceptTcpClient())
                {
                    var link = peer.GetStream();
                    Assert.True(service.StartMeasurement());
                    // The start and end frames are 4 bytes long and the GC request is 2.
                    Assert.Equal(BluetoothService.MSG_START, ReadFrame(link, 4));

                    // Two 3-byte packets, which decode to 66051 and 5.
                    link.Write(new byte[] { 0x01, 0x02, 0x03, 0x00, 0x00, 0x05 }, 0, 6);
                    Assert.True(service.Received.Wait(TimeSpan.FromSeconds(10)));
                    Assert.Equal(new double[] { 66051, 5 }, service.Counts);

                    Assert.True(service.RequestGC());
                    Assert.Equal(BluetoothService.MSG_GC, ReadFrame(link, 2));
                    Assert.True(service.EndMeasurement());
                    Assert.Equal(BluetoothService.MSG_END, ReadFrame(link, 4));
                }
            }
            finally
            {
                service.Close();
                listener.Stop();
                // Clearing the variable keeps later tests from seeing this device list.
                Environment.SetEnvironmentVariable(BluetoothClient.DevicesSetting, null);
            }
        }
    }
}
