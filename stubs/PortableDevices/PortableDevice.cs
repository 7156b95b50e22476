// Stand-in for the Windows Portable Devices wrapper: a device is a folder whose name is its
// DeviceId, whose subfolders are its storages, and whose objects are the files and folders below,
// each with its full path as Id.
using System;
using System.IO;
using System.Linq;

namespace PortableDevices
{
    public class PortableDevice
    {
        private readonly string _path;

        public PortableDevice(string path)
        {
            _path = path;
        }

        public string DeviceId { get { return Path.GetFileName(_path); } }

        public string FriendlyName { get { return DeviceId; } }

        /// <summary>
        /// A folder needs no session, so Connect and Disconnect have nothing to open or close.
        /// </summary>
        public void Connect()
        {
        }

        public void Disconnect()
        {
        }

        /// <summary>
        /// The device's whole tree, read now; the root's Files are the storages.
        /// </summary>
        public PortableDeviceFolder GetContents()
        {
            return ReadFolder(_path);
        }

        public void DeleteFile(PortableDeviceFile file)
        {
            File.Delete(file.Id);
        }

        /// <summary>
        /// Copies the file at path into the device folder whose Id is parentId.
        /// </summary>
        public void TransferContentToDevice(string path, string parentId)
        {
            File.Copy(path, Path.Combine(parentId, Path.GetFileName(path)), true);
        }

        private static PortableDeviceFolder ReadFolder(string path)
        {
            var folder = new PortableDeviceFolder(path, Path.GetFileName(path));
            foreach (var sub in Directory.GetDirectories(path).OrderBy(p => p, StringComparer.Ordinal))
            {
                folder.Files.Add(ReadFolder(sub));
            }
            foreach (var file in Directory.GetFiles(path).OrderBy(p => p, StringComparer.Ordinal))
            {
                folder.Files.Add(new PortableDeviceFile(file, Path.GetFileName(file)));
            }
            return folder;
        }
    }
}
