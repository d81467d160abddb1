using System;
using System.Threading;
using System.Windows;
using DetectDevice;

namespace Engine
{
    /// <summary>
    /// Waits for the phone; once it is recognized, Scan is enabled.
    /// </summary>
    public partial class EngineWindow : Window
    {
        public EngineWindow()
        {
            InitializeComponent();
            Thread detection = new Thread(WaitForDevice);
            // A background thread does not keep the program alive once its windows are closed.
            detection.IsBackground = true;
            detection.Start();
        }

        /// <summary>
        /// Asks DetectDevice every second until a phone is recognized.
        /// </summary>
        private void WaitForDevice()
        {
            DetectDeviceClass detectDevice = new DetectDeviceClass();
            while (!detectDevice.IsDeviceConnected())
            {
                Thread.Sleep(1000);
            }
            Dispatcher.BeginInvoke((Action)(() =>
            {
                InstructionText.Text = "Your phone is connected. Press Scan to look for its deleted messages.";
                ScanButton.IsEnabled = true;
                ScanButton.Opacity = 1;
            }));
        }

        public void MainScreen(Window win)
        {
            // After the delay, this window is hidden and the given window is shown modally on the
            // UI thread.
            Thread.Sleep(200);
            Dispatcher.BeginInvoke((Action)(() =>
            {
                Visibility = Visibility.Hidden;
                win.ShowDialog();
            }));
        }
    }
}
