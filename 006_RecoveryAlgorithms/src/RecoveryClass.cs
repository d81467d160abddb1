using System.IO;
using System.Text;
using System.ComponentModel;
using RecoveryAlgorithms.Services;
using RecoveryAlgorithms.Models;

//Android Systems / Android developers
//http://developer.android.com/tools/help/emulator.html
//SMS /data/data/com.android.providers.telephony/databases/mmssms.db

namespace RecoveryAlgorithms
{
    public class RecoveryClass
    {
        /// <summary>
        /// A little bit awful but it works.
        /// </summary>
        /// <returns>Database Connection path string.</returns>
        public static string ConnectionString()
        {
                return @".\Resources\mmssmsEmulatorGalaxyNexus40.db";
        }

        private static void Main(string[] args)
        {
            // Fails early with a clear message when the sample file is missing, before recovery
            // opens it.
            if (!File.Exists(ConnectionString()))  throw new FileNotFoundException(ConnectionString() + " not found"); //DEBUGGING PURPOUSES
            BackgroundWorker backroundWorker = new System.ComponentModel.BackgroundWorker();

            MessagesSQLiteRecovery recovery = new MessagesSQLiteRecovery();
            // Recovers using the patterns for this phone model and this one system version only.
            recovery.DoRecovery(ConnectionString(), AndroidProducts.Nexus, new[] { AndroidVersions.Android40 });

            //luego de recuperados y filtrados nos queda la lista LIMPIA
            //Para mostrarla
            foreach (var recoveredMessage in recovery.RecoveredFiltered)
            {
                // Each message becomes one block: address, date, type and text on separate lines,
                // framed by markers.
                StringBuilder builder = new StringBuilder("|====");
                builder.AppendLine(recoveredMessage.Address);
                builder.AppendLine(recoveredMessage.FormattedDate);
                builder.AppendLine(recoveredMessage.FormattedType);

                builder.AppendLine(recoveredMessage.Text);

                builder.AppendLine("===========|");
                System.Console.WriteLine(builder.ToString());
            }
        }
    }
}
