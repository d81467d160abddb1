/*
 * Starts the desktop app on a single-threaded-apartment thread and chains its windows: a splash
 * screen with an activation window, then an engine window, then a main screen that can open more
 * engine windows. Each step builds the next window inside a click handler. It then starts a new
 * thread that hooks that window's button to the following step and hands the window to the current
 * one. The same activation window object is passed down the whole chain. Without an internet
 * connection only a message is shown.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using Engine;
using Account;
using Interface;
using Splash;
using Dependencies;
using System.Diagnostics;
using CheckInternetConnection;

namespace StartNextScreen
{
    public class StartNext
    {
        /// <summary>
        /// Join keeps Main waiting until Screens returns, which happens once the splash dialog
        /// closes. The apartment state is set before Start because WPF windows need STA, and
        /// setting it after Start throws.
        /// </summary>
        private static void Main(string[] args)
        {
            // The handler is registered before any other thread starts, so exceptions thrown on
            // the later threads reach it.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            Thread aThread = new Thread(new ThreadStart(Screens));
            aThread.SetApartmentState(ApartmentState.STA);
            aThread.Start();
            aThread.Join();
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The message box is shown before the tracking call. An exception from either one is
            // swallowed, so the handler itself never throws.
            try
            {
                // Log the exception
                System.Windows.MessageBox.Show("Whoops! Please contact the developers with the following" +
                                               " information:\n\n" + ((Exception)e.ExceptionObject).Message +
                                               ((Exception)e.ExceptionObject).StackTrace, "Fatal Error",
                                               System.Windows.MessageBoxButton.OK,
                                               System.Windows.MessageBoxImage.Error);

                MixPanelHandler mixPanelHandler = new MixPanelHandler();
                mixPanelHandler.UnhandledExceptions(((Exception)e.ExceptionObject).Message,((Exception)e.ExceptionObject).StackTrace);
            }
            catch (Exception) { }
        }

        private static void Screens()
        {
            try
            {

                // Initial Screen while we activate the license
                CheckInternetConnectionClass internet = new CheckInternetConnectionClass();
                // Everything below depends on this check; when it fails, Screens shows the notice
                // and returns.
                if (internet.CheckForInternetConnection())
                {
                    SplashScreen splash = new SplashScreen();
                                      
                    ActivationWindow activationScreen = new ActivationWindow();

                    // Start the activating the license in a separate thread
                    Thread license;
                    // License runs on its own thread, alongside the splash setup that follows.
                    license = new Thread(new ThreadStart(activationScreen.License));
                    license.Start();


                    // Show the Engine window when you click next
                    activationScreen.FreeButton.Click += (sender, e) => StartEngineBtn(sender, e, activationScreen);
                    // Both buttons go to the same step, and each click creates a fresh
                    // EngineWindow.
                    activationScreen.NextButton.Click += (sender, e) => StartEngineBtn(sender, e, activationScreen);
                    Thread activation; 
                    // The activation window is handed to the splash on another thread, while
                    // ShowDialog below blocks this thread until the splash closes.
                    activation = new Thread(new ThreadStart(() => splash.ActivationScreen(activationScreen)));
                    activation.Start();

                    splash.ShowDialog();
                }
                else
                    System.Windows.MessageBox.Show("You need internet connection in order to run the app");
            }
            catch (Exception ex)
            {
                // Exceptions in this setup path are shown here instead of reaching the domain
                // handler.
                System.Windows.MessageBox.Show(ex.ToString());
            }

        }

        static void StartEngineBtn(object sender, EventArgs e, ActivationWindow account)
        {
            EngineWindow engine = new EngineWindow();
            Thread iThread = new Thread(new ThreadStart(()=>StartEngineThread(engine, account)));
            iThread.Start();
        }

        public static void StartEngineThread(EngineWindow engine, ActivationWindow account)
        {
            // When ScanButton is null, no click hook is added, but the window is still passed to
            // EngineScreen.
            if (engine.ScanButton != null)
                engine.ScanButton.Click += (sender2, e2) => StartInterfaceBtn(sender2, e2, engine, account);
            account.EngineScreen(engine);
        }

        static void StartInterfaceBtn(object sender, EventArgs e, EngineWindow engine,ActivationWindow account)
        {
            MainScreen interfaceWin = new MainScreen();
            Thread iThread = new Thread(new ThreadStart(() => StartIntThread(interfaceWin, engine, account)));
            iThread.Start();
        }

        public static void StartIntThread(MainScreen interfaceWin, EngineWindow engine, ActivationWindow account)
        {

            //Opens scan Windon(MainScreen)
            interfaceWin.NewScanButton.Click += (sender2, e2) => StartNewEngine(sender2, e2, interfaceWin, account);
            engine.MainScreen(interfaceWin);
        }

        
        static void StartNewEngine(object sender, EventArgs e, MainScreen mainScreen, ActivationWindow account)
        {
            EngineWindow engine = new EngineWindow();
            Thread iThread = new Thread(new ThreadStart(()=>StartNewEngineThread(engine, mainScreen, account)));
            iThread.Start();
        }

        /// <summary>
        /// This mirrors StartEngineThread but hands the window to the main screen. Its scan button
        /// leads back to StartInterfaceBtn, so the engine and main screen steps can repeat.
        /// </summary>
        public static void StartNewEngineThread(EngineWindow engine, MainScreen mainScreen, ActivationWindow account)
        {
            if (engine.ScanButton != null)
                engine.ScanButton.Click += (sender2, e2) => StartInterfaceBtn(sender2, e2, engine, account);
            mainScreen.NewEngine(engine);
        }
    }
}
