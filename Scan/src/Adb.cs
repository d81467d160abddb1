using System.ComponentModel;
using System.Diagnostics;
using System.IO;

namespace Root
{
    /// <summary>
    /// Runs the adb that ships in adbRoot under the current directory.
    /// </summary>
    internal static class Adb
    {
        /// <summary>
        /// Returns what adb printed, or "" when it failed or could not be started.
        /// </summary>
        public static string Run(string arguments)
        {
            var startInfo = new ProcessStartInfo(Path.Combine(Directory.GetCurrentDirectory(), "adbRoot", "adb"), arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            try
            {
                using (var process = Process.Start(startInfo))
                {
                    var output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode == 0 ? output : "";
                }
            }
            catch (Win32Exception)
            {
                return "";
            }
        }
    }
}
