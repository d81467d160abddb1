/*
 * Prepares per-user startup data and shows the splash. On construction it makes sure an ER245
 * folder and an HwSw.txt file exist under the roaming application-data folder, then passes a
 * MixPanelHandler's SetHwSwInfo method to its BackgroundWorkerMixPanel. The file is created with
 * default lines if it is absent; otherwise only its third line is replaced with the current
 * version. ActivationScreen waits two seconds, then hides the splash and opens the given window
 * modally on the UI thread.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Dependencies;

namespace Splash
{
    /// <summary>
    ///     Interaction logic for SplashMainWindow.xaml
    /// </summary>
    public partial class SplashScreen
    {
        public SplashScreen()
        {
            InitializeComponent();
            SetFiles();
            Mixpanel();
        }

        /// <summary>
        /// Set HwSw.txt
        /// </summary>
        private void SetFiles()
        {
            var path =
                Environment.GetFolderPath(
                    Environment.SpecialFolder.ApplicationData) + "\\ER245";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            path = path + @"\HwSw.txt";
            if (!File.Exists(path))
            {
                var date = DateTime.UtcNow;
                // Physical lines are the header, product, version, Trial, two blank license-key
                // lines and the UTC date in current-culture format; WriteLine adds one more line
                // break after the final one.
                var writeInitFile =
                    @"// Lines: 1. Product Type; 2. Version; 3. License Type; 4. License Key; 5. Installed Date; Each next line - name of device" + Environment.NewLine +
                    "androidRecovery" + Environment.NewLine +
                    "ER245 v4.0.3.2" + Environment.NewLine +
                    "Trial" + Environment.NewLine +
                    Environment.NewLine +
                     Environment.NewLine +
                    date + Environment.NewLine;
                var fileWriteInitFile = new StreamWriter(path);
                fileWriteInitFile.WriteLine(writeInitFile);
                fileWriteInitFile.Close();
            }
            else
            {
                // The whole file is read before the StreamWriter truncates it; reversing this
                // order would lose the contents.
                var lines = File.ReadAllLines(path);
                using (var s = new StreamWriter(path))
                {
                    for (var x = 1; x <= lines.Length; x++)
                    {
                        if (x == 3)
                        {
                            s.WriteLine("ER245 v4.0.3.2");
                        }
                        else
                        {
                            s.WriteLine(lines[x-1]);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// HwSw
        /// </summary>
        public void Mixpanel()
        {
            var mixPanel = new MixPanelHandler();
            mixPanel.BackgroundWorkerMixPanel(mixPanel.SetHwSwInfo);
        }

       public void ActivationScreen(Window win)
        {
            // This blocks the calling thread; BeginInvoke queues the UI work without waiting, and
            // ShowDialog then blocks that dispatcher call until the window closes.
            Thread.Sleep(2000);
            Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    Visibility = Visibility.Hidden;
                    win.ShowDialog();
                }));
        }
    }
}
