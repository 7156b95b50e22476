// Stand-in for 32feet.NET: a device address is the loopback TCP port that plays the device.
namespace InTheHand.Net.Bluetooth
{
    public class BluetoothAddress
    {
        public BluetoothAddress(int port)
        {
            Port = port;
        }

        public int Port { get; private set; }
    }
}
