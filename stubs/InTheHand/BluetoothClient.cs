// Stand-in for 32feet.NET's BluetoothClient: the devices in range are the name=port pairs of the
// setting BLUETOOTH_DEVICES (e.g. "HH300=5000;SAM=5001"), and the serial link to one is a TCP
// connection to its port on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net.Sockets
{
    public class BluetoothClient : IDisposable
    {
        public const string DevicesSetting = "BLUETOOTH_DEVICES";

        private readonly TcpClient _tcp = new TcpClient();

        public bool Connected { get { return _tcp.Connected; } }

        /// <summary>
        /// The devices the setting names, at most maxDevices of them.
        /// </summary>
        public BluetoothDeviceInfo[] DiscoverDevices(int maxDevices, bool authenticated, bool remembered, bool unknown)
        {
            var devices = new List<BluetoothDeviceInfo>();
            var setting = Environment.GetEnvironmentVariable(DevicesSetting) ?? "";

            foreach (var pair in setting.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split('=');
                if (devices.Count < maxDevices)
                    devices.Add(new BluetoothDeviceInfo(parts[0].Trim(), new BluetoothAddress(int.Parse(parts[1]))));
            }
            return devices.ToArray();
        }

        public void Connect(BluetoothEndPoint remoteEP)
        {
            _tcp.Connect(IPAddress.Loopback, remoteEP.Address.Port);
        }

        public NetworkStream GetStream()
        {
            return _tcp.GetStream();
        }

        public void Close()
        {
            _tcp.Close();
        }

        public void Dispose()
        {
            ((IDisposable)_tcp).Dispose();
        }
    }
}
