// Stand-in for 32feet.NET: an address and a service id; the port alone picks the device, so the
// service id is not kept.
using System;
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net
{
    public class BluetoothEndPoint
    {
        public BluetoothEndPoint(BluetoothAddress address, Guid service)
        {
            Address = address;
        }

        public BluetoothAddress Address { get; private set; }
    }
}
