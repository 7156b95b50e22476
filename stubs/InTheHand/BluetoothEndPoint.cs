// Stand-in for 32feet.NET: an address and a service id; the port alone picks the device.
using System;
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net
{
    public class BluetoothEndPoint
    {
        public BluetoothEndPoint(BluetoothAddress address, Guid service)
        {
            Address = address;
            Service = service;
        }

        public BluetoothAddress Address { get; private set; }
        public Guid Service { get; private set; }
    }
}
