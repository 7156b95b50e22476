/*
 * Picks a connected portable device and refreshes its "SAM_Lib" folder with a library script, a
 * version file and help videos. A device qualifies only if its ID contains "usb" and the first
 * folder of its contents holds an entry named "SAM". Candidates are connected in turn, and each
 * rejected one is disconnected again. On the chosen device every entry in "SAM_Lib" is deleted
 * before the new files are sent. Each outcome ends the process through Environment.Exit.
 */
using System;
using System.IO;
using System.Linq;
using PortableDevices;

namespace IsoLibTransferMTP
{
    /// <summary>
    /// Exit codes: 0 success, 1 no matching device, 2 device enumeration or transfer failure.
    /// </summary>
    class Program
    {
        private static string WPD_DEVINTERFACE = @"{6ac27878-a6fa-4155-ba85-f98f491d4f33}";
        private static int SUCCESS = 0;
        private static int NOT_FOUND_PDA = 1;
        private static int FAIL = 2;
        private static int NODATA_FOUND = 3;
        
        //File Transfer to Device
        static void Main(string[] args)
        {
            PortableDeviceCollection devices = new PortableDeviceCollection();
            try
            {
                // If enumeration throws, the process ends with FAIL before the device count is
                // checked.
                devices.Refresh();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
                Console.WriteLine("Fail.");
                Environment.Exit(FAIL);
            }

            if (devices.Count == 0)
            {
                Console.WriteLine("  Not Found Device.");
                Environment.Exit(NOT_FOUND_PDA);
                return;
            }
            Console.WriteLine("Searching...");
            Console.WriteLine("---------------------------------");
            PortableDevice device = null;
            for (int i = 0; i < devices.Count; i++)
            {
                // String.Contains is case-sensitive here, so only IDs with lowercase "usb" are
                // tried.
                if (devices[i].DeviceId.Contains("usb"))
                {
                    device = devices[i];
                    device.Connect();
                    bool hasSamFolder = false;
                    try
                    {
                        // Contents.Files[0] is treated as the storage root; a missing entry or a
                        // failed cast throws, the exception is swallowed, and the device is
                        // rejected.
                        var contents = devices[i].GetContents();
                        for (int j = 0; j < ((PortableDeviceFolder)contents.Files[0]).Files.Count; j++)
                        {
                            if (((PortableDeviceFolder)contents.Files[0]).Files[j].Name.Equals("SAM"))
                            {
                                hasSamFolder = true;
                                break;
                            }
                        }
                    }
                    catch (Exception eDevice)
                    {
                    }
                    // Breaking here leaves the first matching device assigned and still connected
                    // for the transfer.
                    if (hasSamFolder)
                    {
                        break;
                    }
                    device.Disconnect();
                    // The reset matters: if no candidate passes, device is null after the loop.
                    device = null;
                }
            }
            // Environment.Exit ends the process, so device is never dereferenced as null below.
            if (device == null)
            {
                Console.WriteLine("  Not Found Device.");
                Environment.Exit(NOT_FOUND_PDA);
            }
            Console.WriteLine("Connected to " + device.FriendlyName);
            Console.WriteLine("---------------------------------");
            try
            {
                var contents = device.GetContents();

                // First throws if "SAM_Lib" is absent, and the outer catch turns that into FAIL.
                var libraryFolder = ((PortableDeviceFolder)contents.Files[0])
                    .Files.Where(r => r.Name.Equals("SAM_Lib"))
                    .First() as PortableDeviceFolder;

                //Delete
                foreach (var item in libraryFolder.Files)
                {
                	// All existing entries are removed, so the folder ends up holding only the
                	// files sent below.
                	device.DeleteFile((PortableDeviceFile)item);
                }
                
                //Transfer new
                {
                	// The library script sits in the parent of the MTP_Transfer folder; replacing
                	// that trailing folder name and its separator turns the base directory into
                	// the script's path, so the tool runs from a folder named MTP_Transfer.
                	String sourceTransferFragment = AppDomain.CurrentDomain.BaseDirectory.Replace("MTP_Transfer" + Path.DirectorySeparatorChar, "SwLibrary.sql");
                	String destTransferFragment   = AppDomain.CurrentDomain.BaseDirectory + "SwLibrary.sql";
                	
                	// The script goes to the device from a copy beside the executable, which is
                	// deleted afterwards; overwrite is set so a copy already there does not stop
                	// the run. For example, base C:\T\MTP_Transfer\ gives source
                	// C:\T\SwLibrary.sql and copy C:\T\MTP_Transfer\SwLibrary.sql.
                	System.IO.File.Copy(sourceTransferFragment, destTransferFragment, true);
                	device.TransferContentToDevice( destTransferFragment, libraryFolder.Id );
                	System.IO.File.Delete( destTransferFragment );
                	
                	//Transfer Ver
                	destTransferFragment = AppDomain.CurrentDomain.BaseDirectory.Replace("MTP_Transfer" + Path.DirectorySeparatorChar, "DB_Version.txt");
                	// The version file is sent straight from the parent folder, with no local
                	// copy.
                	device.TransferContentToDevice( destTransferFragment, libraryFolder.Id );
                	
                	//Transfer HelpVideo
                	try 
                	{	
                		// GetFiles lists only top-level files; a missing folder or a failed send
                		// is ignored, and any files after a failed one are skipped.
                		string[] filePath = Directory.GetFiles( AppDomain.CurrentDomain.BaseDirectory.Replace("MTP_Transfer" + Path.DirectorySeparatorChar, "HelpVideo") );
		                for (int i = 0; i < filePath.Length; i++)
		                {
		                    device.TransferContentToDevice( filePath[i], libraryFolder.Id );
		                }
                	}
                	catch(Exception)
                	{
                		
                	}
                	
                	device.Disconnect();
	                Console.WriteLine("Success.");
	                Environment.Exit(SUCCESS);
                }
            }
            catch (Exception eTransfer)
            {
            	// Any failure after a device was chosen disconnects it before exiting with FAIL.
            	device.Disconnect();
                Console.WriteLine(eTransfer.Message);
                Console.WriteLine("-----------------------------");
                Console.WriteLine("Fail.");
                Environment.Exit(FAIL);
            }
        }
    }
}
