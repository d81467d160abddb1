/*
 * Copies an Android USB driver INF from the working directory's Drivers folder into the Windows
 * driver store through SetupAPI's SetupCopyOEMInf. Main only calls InstallADB. On failure it reads
 * the Win32 error, shows its message with an admin hint, and passes DriverFail to
 * MixPanelHandler.BackgroundWorkerMixPanel.
 */
using Dependencies;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;

namespace DriverInstalation
{
    public class DriverInstalationClass
    {
        /// <summary>
        /// Only SPOST_NONE is used below, so no source media location is recorded with the INF.
        /// </summary>
        public enum OemSourceMediaType
        {
            SPOST_NONE = 0x00000000,
            SPOST_PATH = 0x00000001,
            SPOST_URL = 0x00000002,
            SPOST_MAX = 0x00000003,
        }

        public enum OemCopyStyle
        {
            SP_COPY_NEWER = 0x00000004,
            SP_COPY_NEWER_ONLY = 0x00010000,
            SP_COPY_OEMINF_CATALOG_ONLY = 0x00040000,
        }

        /// <summary>
        /// SetLastError = true is what lets Marshal.GetLastWin32Error report why a false return
        /// happened.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        public static extern bool SetupCopyOEMInf(string SourceInfFileName,
          string OEMSourceMediaLocation,
          OemSourceMediaType OEMSourceMediaType,
          OemCopyStyle CopyStyle,
          string DestinationInfFileName,
          int DestinationInfFileNameSize,
          ref int RequiredSize,
          string DestinationInfFileNameComponent);

        static void Main(string[] args)
        {
            InstallADB();
        }

        public static void InstallADB() {
            // Receives the required size; with a null buffer of size 0 the destination INF name is
            // not returned.
            int a = 0;
            // Resolved from the current working directory, not the executable's folder.
            string PathString = Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Drivers");
            bool Success = DriverInstalationClass.SetupCopyOEMInf(PathString + "\\AndroidDrivers\\android_winusb.inf", "", DriverInstalationClass.OemSourceMediaType.SPOST_NONE, DriverInstalationClass.OemCopyStyle.SP_COPY_NEWER, null, 0, ref a, null);
            if (!Success)
            {
                // Read right after the failed call, before other interop can overwrite the last
                // error.
                int errCode = Marshal.GetLastWin32Error();
                var win32Exception = new Win32Exception(errCode);
                string message = win32Exception.Message;
                MessageBox.Show(message + "\nDrivers could not be installed. Please run as admin");
                // call BackgroundWorkerMixPanel

                var MixPanelObj = new MixPanelHandler();
                MixPanelObj.BackgroundWorkerMixPanel(MixPanelObj.DriverFail);
            }
        }
    }
}
