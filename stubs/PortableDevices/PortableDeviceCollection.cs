// Stand-in for the Windows Portable Devices wrapper: the devices attached are the folders under
// the folder that the setting PORTABLE_DEVICES_ROOT names; no setting, or an empty root, no devices.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace PortableDevices
{
    public class PortableDeviceCollection : Collection<PortableDevice>
    {
        public const string RootSetting = "PORTABLE_DEVICES_ROOT";

        public void Refresh()
        {
            Clear();
            var root = Environment.GetEnvironmentVariable(RootSetting);
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
                return;

            foreach (var folder in Directory.GetDirectories(root).OrderBy(f => f, StringComparer.Ordinal))
            {
                Add(new PortableDevice(folder));
            }
        }
    }
}
