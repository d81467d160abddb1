/*
 * Drives the main window of an SMS recovery tool. At construction it starts three things: a thread
 * that reads the connected device's name, a BackgroundWorker that animates a timed progress bar,
 * and a scan thread that runs SetSmsDisplay. It then attaches hover, click and search handlers to
 * the XAML controls. When the scan succeeds, SetSmsDisplay copies the contact rows, the contacts
 * with deleted texts and the per-contact message panels into fields, then queues DisplayMsgCont on
 * the UI thread, where Display fills the contact list and binds row clicks to the matching
 * messages. Display and Worker_DoWork share _worker and _scanCompleted so that the progress panel
 * gives way to the action grid and the scan-complete dialog appears once.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Shell;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

using Dependencies;
using PopUp;
using Root;

namespace Interface
{
    /// <summary>窗口统一的交互</summary>
    public partial class MainScreen : Window
    {
        /// <summary>
        /// Supplies the hover, click and leave visuals for the button groups wired below, plus the
        /// contact-list click and checkbox logic.
        /// </summary>
        private UIinteractionChanges _uiInterCh = new UIinteractionChanges();
        private WindowResizer _windowResizer;
        /// <summary>
        /// Owns the scan, device, search and export operations; SetSmsDisplay reads the scan
        /// results from it, and most click handlers forward to it.
        /// </summary>
        private Functionalities _functionalities = new Functionalities();
        /// <summary>
        /// Drives only the progress bar; InitiateProgressBarWorker starts it once and Display
        /// cancels it when the scan data is ready.
        /// </summary>
        private BackgroundWorker _worker = new BackgroundWorker();
        /// <summary>
        /// When true, only contacts found in the deleted-texts list are shown; ShowOnlyDelOrAll
        /// gets it by ref and can flip it before calling Display.
        /// </summary>
        private bool _showOnlyDel = true;
        /// <summary>
        /// Set once the completion dialog has been triggered, so a later Display (after toggling
        /// the filter, for example) does not show it again.
        /// </summary>
        private bool _scanCompleted;
        /// <summary>
        /// Runs SetSmsDisplay; StopScan receives it so the stop button can act on the scan.
        /// </summary>
        private Thread _scanThread;
        /// <summary>
        /// Number of contact rows Display iterates; set from GetSize after a successful scan.
        /// </summary>
        private int _size;
        /// <summary>
        /// Display casts child 0 of each row to the TextBlock holding the number and child 1 to a
        /// CheckBox.
        /// </summary>
        private List<DockPanel> _contacts = new List<DockPanel>();
        private List<string> _contactsForDelMsg = new List<string>();
        /// <summary>
        /// Message panels per contact, at the same position as the contact in _contacts; GetMsgList
        /// replaces the whole array after the scan.
        /// </summary>
        private List<StackPanel>[] _msg = new List<StackPanel>[10000];
        /// <summary>
        /// In the filtered view, maps a list row to its position in _contacts, since hidden
        /// contacts shift the rows.
        /// </summary>
        private Dictionary<int, int> _index = new Dictionary<int, int>();
        /// <summary>
        /// The contact-list click handler currently attached; kept so Display can detach it before
        /// attaching a new one.
        /// </summary>
        private MouseButtonEventHandler _handler;
        private RoutedEventHandler _handler2;
        private MixPanelHandler _mixPanel = new MixPanelHandler();

        /// <summary>
        /// Signature used to hand Display to ShowOnlyDelOrAll as a callback.
        /// </summary>
        public delegate void Dlg();

        public MainScreen()
        {
            InitializeComponent();
            MixPanelHandler mixPanel = new MixPanelHandler();
            // Reports MainScreenSucceded through its own MixPanelHandler instance, separate from
            // _mixPanel.
            mixPanel.BackgroundWorkerMixPanel(mixPanel.MainScreenSucceded);
            // The device lookup runs off the UI thread; SetDeviceName marshals its result back
            // through the Dispatcher.
            Thread th1 = new Thread(this.SetDeviceName);
            th1.Start();
            _windowResizer = new WindowResizer(this);
            // Starts the progress animation before the scan thread, so both run side by side.
            this.InitiateProgressBarWorker();
            // SetScan blocks until the scan ends, so it gets its own thread; the button wiring
            // below runs meanwhile without waiting for it.
            _scanThread = new Thread(this.SetSmsDisplay);
            _scanThread.Start();
            this.MainButtons();
            this.MenuButtons();
            this.MainMenuButtons();
            this.ActionPanelButtons();
            this.SearchButton();
            this.SpecificElements();
            this.AddButtonFunctionalities();
        }

        private void SetDeviceName()
        {
            if (_functionalities.SetDeviceName())
            {
                // Close and control updates must run on the UI thread, hence the Dispatcher in
                // both branches.
                Dispatcher.BeginInvoke(new Action(() =>
                    DeviceTextBlock.Text = _functionalities.GetDeviceName() + ": "
                ));
            }
            else
            {
                // This message box is shown from the background thread, and the window is closed
                // only after the user dismisses it.
                MessageBox.Show("Your device is not connected or not recognized by the PC");
                Dispatcher.BeginInvoke(new Action(() => { base.Close(); }));
            }
        }

        
        private void ResizeAdjust(object sender, MouseButtonEventArgs e)
        {
            // Passes the message panels and search viewer so the resizer can lay them out again
            // after the size change.
            _windowResizer.resizeWindow(sender, _msg, SearchScrollViewer);
        }

        // ---------------------------------------------------------------------------------------  Window resizes
        private void DisplayResizeCursor(object sender, MouseEventArgs e)
        {
            _windowResizer.displayResizeCursor(sender);
        }

        private void ResetCursor(object sender, MouseEventArgs e)
        {
            _windowResizer.resetCursor();
        }

        private void Drag(object sender, MouseButtonEventArgs e)
        {
            _windowResizer.dragWindow();
        }

        // ---------------------------------------------------------------------------------------  Double click - resize up / down
        private void BgResize(object sender, MouseButtonEventArgs e)
        {
            // The state switch comes first in both branches, so SmsResize sees the new window
            // size.
            if (this.WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                _windowResizer.SmsResize(_msg, SearchScrollViewer);
            }
            else
            {
                WindowState = WindowState.Maximized;
                _windowResizer.SmsResize(_msg, SearchScrollViewer);
            }
        }


        /// <summary>扩展区域按钮</summary>
        public void MainButtons()
        {
            this.MainBtnAddEvents(MenuBtn);
            this.MainBtnAddEvents(Close);
            this.MainBtnAddEvents(Resize);
            this.MainBtnAddEvents(Minimize);
            this.MainBtnAddEvents(CartButton);
            this.MainBtnAddEvents(DashBoardButton);
        }

        /// <summary>按钮添加事件</summary>
        public void MainBtnAddEvents(Button btn)
        {
            // MouseEnter uses the handler as is, while Click and MouseLeave are wrapped so the
            // handler also receives this window.
            btn.MouseEnter += _uiInterCh.MainBtnHover_event;
            btn.Click += (sender, e) => this._uiInterCh.MainBtnOn_event(sender, e, this);
            btn.MouseLeave += (sender, e) =>  this._uiInterCh.MainBtnDefault_event(sender, e, this);

            // Click handlers run in the order they were added, so the unroot and then the process
            // kill run after MainBtnOn_event.
            if (btn.Name == "Close")
            {
                btn.Click += (sender, e) => _functionalities.Unroot();
                KillRunningProcesses killProcesses = new KillRunningProcesses();
                btn.Click += (sender, e) => killProcesses.Kill();
            }
        }

        /// <summary>菜单按钮</summary>
        public void MenuButtons()
        {
            // Only Borders directly under MenuList, and Buttons directly inside each Border, get
            // handlers; a button nested deeper is not wired.
            var listOfItems = LogicalTreeHelper.GetChildren(MenuList).OfType<Border>().ToList<UIElement>();
            foreach (Border line in listOfItems)
            {
                var rowItems = LogicalTreeHelper.GetChildren(line).OfType<Button>().ToList<UIElement>();
                foreach (Button b in rowItems)
                {
                    b.MouseEnter += _uiInterCh.MenuBtnHover_event;
                    b.Click += (sender, e) => _uiInterCh.MenuBtnOn_event(sender, e, this);
                    b.MouseLeave += _uiInterCh.MenuBtnDefault_event;
                }
            }
        }

        /// <summary>设备主菜单按钮</summary>
        public void MainMenuButtons()
        {
            // The foreach casts each child to Button, so a child of another type in
            // MainMenUniformGrid throws InvalidCastException.
            foreach (Button btn in MainMenUniformGrid.Children)
            {
                btn.MouseEnter += _uiInterCh.MainMenuBtnHover_event;
                btn.Click += (sender, e) => this._uiInterCh.MainMenuBtnOn_event(sender, e, this);
                btn.MouseLeave += _uiInterCh.MainMenuBtnDefault_event;
            }
        }

        /// <summary>设备行动菜单按钮</summary>
        public void ActionPanelButtons()
        {
            this.ActionPanelBtnAddEvents(msgOn);
            this.ActionPanelBtnAddEvents(exportBtn);
        }

        /// <summary>行动按钮添加事件</summary>
        public void ActionPanelBtnAddEvents(Button btn)
        {
            // The licence file is read again for every button passed in.
            var licence = new HwSwInfo();
            licence.SetFromFile();
            var whichLicense = licence.GetLicenseType();

            // Trial-only export btn functionality
            if (btn.Name == "exportBtn" && whichLicense == "Trial")
            {
                // With a Trial licence the export button is dimmed and gets only the trial click
                // handler, with no hover effects.
                btn.Opacity = 0.85;
                btn.Click += _uiInterCh.ActinPanelBtnTrial_event;
            }
            else
            {
                btn.MouseEnter += _uiInterCh.ActinPanelBtnHover_event;
                btn.Click += _uiInterCh.ActinPanelBtnOn_event;
                btn.MouseLeave += _uiInterCh.ActinPanelBtnDefault_event;
            }
        }

        /// <summary>搜索按钮</summary>
        public void SearchButton()
        {
            searchBtn.MouseEnter += _uiInterCh.SearchBtnHover_event;
            searchBtn.MouseLeave += _uiInterCh.SearchBtnDefault_event;
            searchBtn.Click += _uiInterCh.SearchBtnOn_event;
            searchTxt.PreviewMouseDown += _uiInterCh.SearchTxtMouseDown_event;
            searchTxt.LostFocus += _uiInterCh.SearchTxtLostFocus_event;
        }

        public void SpecificElements()
        {
            // Mouse-wheel events over the contacts scroll bar reach the shared handler in the
            // preview phase, before the inner controls handle them.
            ContScrlBar.PreviewMouseWheel += _uiInterCh.ScrollViewer_PreviewMouseWheel;
            // The contacts checkbox gets the list, the rows and the message panels so it can act
            // on all contacts at once.
            ContBox.Click += (sender, e) => _uiInterCh.CheckLeftScrollView(sender, e, DisplayContactsBox, _contacts, _msg);
        }

        /// <summary>按钮添加点击的功能性</summary>
        public void AddButtonFunctionalities()
        {
            // Filtered results - Messages WITH DELETED TEXTS only
            Dlg dlg = Display;
            // ShowOnlyDelOrAll receives the flag by ref and Display as dlg, so it can change the
            // filter and rebuild the list in one step.
            msgOn.Click += (sender, e) => this._functionalities.ShowOnlyDelOrAll(sender, e, ref _showOnlyDel, dlg, ContBox, DisplayContactsBox);

            // Export Button
            var licence = new HwSwInfo();
            licence.SetFromFile();
            var whichLicense = licence.GetLicenseType();
            // Export is attached only outside Trial; a Trial licence leaves the button with just
            // the trial handler from ActionPanelBtnAddEvents.
            if (whichLicense != "Trial")
            {
                exportBtn.Click += (sender, e) => _functionalities.ExportCsv(sender, e, DisplayContactsBox, _msg, ContBox, SearchScrollViewer);
            }

            // Main Menu buttons
            activate.Click += _functionalities.Activate;
            purchase.Click += _functionalities.Purchase;
            CartButton.Click += _functionalities.Purchase;
            help.Click += _functionalities.Help;
            feedback.Click += _functionalities.Feedback;
            share.Click += _functionalities.Share;
            about.Click += _functionalities.About;

            // Search results
            searchBtn.Click += (sender, e) => _functionalities.Search(sender, e, searchTxt.Text);
            searchBtn.Click += (sender, e) => _functionalities.SetTableHeadForSearch(sender, e, TableHeadStackPanel1, TableHeadStackPanel2, SearchScrollViewer);
            searchBtn.Click += (sender, e) => _functionalities.ClearTables(sender, e, DisplaySmsDisplayTablePanel, DisplaySearchTable);
            searchBtn.Click += (sender, e) => _functionalities.SetTableForSearch(sender, e, DisplaySearchTable, SearchScrollViewer, this, TableHeadStackPanel1);
            // EnterKeyDown receives the text and the same table controls as the search button
            // handlers above.
            searchTxt.KeyDown += (sender, e) =>
                _functionalities.EnterKeyDown(sender, e, searchTxt.Text, TableHeadStackPanel1, TableHeadStackPanel2, DisplaySmsDisplayTablePanel, DisplaySearchTable, SearchScrollViewer, this);

            // MyMessages result
            messages.Click += (sender, e) => _functionalities.SetTableHeadForMessages(sender, e, TableHeadStackPanel1, TableHeadStackPanel2);
            messages.Click += (sender, e) => _functionalities.ClearTables(sender, e, DisplaySmsDisplayTablePanel, DisplaySearchTable);
            messages.Click += (sender, e) => _functionalities.SetTableForMessages(sender, e, DisplaySmsDisplayTablePanel);

            // Main screen - scan buttons
            NewScanButton.Click += _functionalities.NewScan;
            // StopScan gets the scan thread and both panels; the handler added next reports the
            // cancellation as "Recovery Step".
            StopButton.Click += (sender, e) => _functionalities.StopScan(sender, e, _scanThread, ProgressPanel, ActionGrid);

            MixPanelHandler mixPanel = new MixPanelHandler();
            StopButton.Click += (sender, e) => mixPanel.Cancel("Recovery Step");

            // Main screen - dashboard button
            DashBoardButton.Click += DashBoardClick;
            // Runs after DashBoardClick, which opens the scan-complete dialog, and reports
            // BtnDashboard.
            DashBoardButton.Click += (sender, e) => mixPanel.BackgroundWorkerMixPanel(mixPanel.BtnDashboard);

            // Maximize / demaximize form Main screen
            Resize.Click += (sender, e) =>
            {
                // Full opacity is set at once; the state switch is queued on the Dispatcher and
                // first sleeps 100 ms on the UI thread.
                Resize.Opacity = 1.0;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Thread.Sleep(100);
                    // Maximizing swaps the icon to reduceWindow.png. Restoring swaps it to
                    // maximize.png and dims the button to 0.5, which the Opacity = 1.0 above lifts
                    // on the next click.
                    if (this.WindowState == WindowState.Normal)
                    {
                        this.WindowState = WindowState.Maximized;
                        _windowResizer.SmsResize(_msg, SearchScrollViewer);

                        var imgs = LogicalTreeHelper.GetChildren(Resize).OfType<System.Windows.Controls.Image>().ToList<UIElement>();
                        foreach (System.Windows.Controls.Image img in imgs)
                        {
                            img.Source = new BitmapImage(new
                            Uri("pack://application:,,,/Dependencies;component/Resources/reduceWindow.png"));
                        }
                    }
                    else
                    {
                        this.WindowState = WindowState.Normal;
                        _windowResizer.SmsResize(_msg, SearchScrollViewer);

                        var imgs = LogicalTreeHelper.GetChildren(Resize).OfType<System.Windows.Controls.Image>().ToList<UIElement>();
                        foreach (System.Windows.Controls.Image img in imgs)
                        {
                            img.Source = new BitmapImage(new
                            Uri("pack://application:,,,/Dependencies;component/Resources/maximize.png"));
                        }

                        Resize.Opacity = 0.5;
                    }
                }));
            };
        }

        public void DashBoardClick(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;

            // A new thread is used because PopUpWindow sleeps before queueing the dialog, which
            // keeps the sleep off the UI thread.
            Thread PopUpCompleteThread = new Thread(PopUpWindow =>
            {
                this.PopUpWindow("scanComplete");
            });
            PopUpCompleteThread.Start();
        }

        /// <summary>设置 SMS 结果视图 </summary>
        public void SetSmsDisplay()
        {
            // Wait for scanning to complete 
            // If the scan fails or the database is empty -> show message to the user
            if (_functionalities.SetScan())
            {
                // SetScan has returned true here, meaning messages were read; false covers both a
                // failed pull and an empty database.
                this._mixPanel.BackgroundWorkerMixPanel(this._mixPanel.DatabaseAllSucceded);
                
                // LoadProgress touches controls, so it is queued on the UI thread.
                Dispatcher.BeginInvoke(new Action(() => _functionalities.LoadProgress(this))); ;

                // These fields are written on the scan thread; Display reads them later on the UI
                // thread, once DisplayMsgCont is dispatched below.
                _size = _functionalities.GetSize();
                _contacts = _functionalities.GetContactsList();
                _contactsForDelMsg = _functionalities.GetContactsForDelMsg();
                _msg = _functionalities.GetMsgList();

                // This first handler has no guard for SelectedIndex -1 and is not attached here;
                // Display replaces it before attaching.
                this._handler = (sender, e) =>
                    _uiInterCh.DisplayContactsBox_OnMouseLeftButtonUp(sender, e, DisplayContactsBox, msgTable, _msg[DisplayContactsBox.SelectedIndex], ContBox, MessageFromTextBlock);
                this._handler2 = (sender, e) => _uiInterCh.CheckThirdStateBoxContMsg(sender, e, ContBox, DisplayContactsBox, _msg, _contacts);
                Dispatcher.BeginInvoke(new Action(DisplayMsgCont));
            }
            else
            {
                this._mixPanel.BackgroundWorkerMixPanel(this._mixPanel.DbIsEmpty);
                // Shown from the scan thread; the progress worker is not cancelled on this path,
                // and the contact list stays empty.
                MessageBox.Show("Your SMS database is empty or it could not be pulled out from the phone.\n\nPlease try again!");
            }
            
        }

        /// <summary>延迟后显示联系人列表，失败时报告</summary>
        private void DisplayMsgCont()
        {
            // This sleep runs on the UI thread and holds the window for one second before the list
            // is built.
            Thread.Sleep(1000);
            try
            {
                // Any exception from Display lands in the catch below, including a failed cast of
                // a row's children.
                Display();
            }
            catch (Exception)
            {
                // Any failure while building the list is reported as DatabaseFailDisplay and to
                // the user instead of being thrown on the UI thread.
                this._mixPanel.BackgroundWorkerMixPanel(this._mixPanel.DatabaseFailDisplay);
                MessageBox.Show("The recovered messages could not be displayed.\n\nPlease try again!");
            }
        }

        /// <summary>显示联系人列表</summary>
        public void Display() //DELEGATE METHOD
        {
            // Displaying messages on the scroll list
            DisplayContactsBox.Items.Clear();
            // _index is cleared together with the list, so rows from an earlier filter cannot map
            // to the wrong contacts.
            _index.Clear();
            for (int i = 0; i < _size; i++)
            {
                // Child 1 of each row must be a CheckBox; otherwise the cast throws, and when
                // Display runs from DisplayMsgCont that is caught there.
                CheckBox isLastMsgOn = (CheckBox)_contacts[i].Children[1];
                isLastMsgOn.Click -= _handler2;
                this._handler2 = (sender, e) => _uiInterCh.CheckThirdStateBoxContMsg(sender, e, ContBox, DisplayContactsBox, _msg, _contacts);
                isLastMsgOn.Click += _handler2;

                // Messages with deleted text on the scroll list
                if (_showOnlyDel == false)
                {
                    DisplayContactsBox.Items.Add(_contacts[i]);
                }
                else
                {
                    // A contact is kept when its number text exactly equals one of the
                    // _contactsForDelMsg strings. For example, if contacts 0, 2 and 5 match, rows
                    // 0, 1 and 2 are added and _index maps them to 0, 2 and 5.
                    bool flag = false;
                    TextBlock number = (TextBlock)_contacts[i].Children[0];
                    foreach (String s in _contactsForDelMsg)
                    {
                        if (s == number.Text)
                            flag = true;
                    }
                    if (flag == true)
                    {
                        DisplayContactsBox.Items.Add(_contacts[i]);
                        _index.Add(DisplayContactsBox.Items.Count - 1, i);
                    }
                }
            }

            // Detaching first keeps a single click handler after repeated Display calls; removing
            // a delegate that was never attached, like the one built in SetSmsDisplay, does
            // nothing.
            if (_handler != null)    //Per scan delete all parameters
                DisplayContactsBox.MouseLeftButtonUp -= _handler;

            if (_showOnlyDel == false)
            {
                // In the full view, list rows and _contacts keep the same order, so SelectedIndex
                // can index _msg directly. A click with no row selected (SelectedIndex -1) passes
                // no messages, and the handler then shows nothing.
                this._handler = (sender, e) =>
                _uiInterCh.DisplayContactsBox_OnMouseLeftButtonUp(sender, e, DisplayContactsBox, msgTable, DisplayContactsBox.SelectedIndex == -1 ? null : _msg[DisplayContactsBox.SelectedIndex], ContBox, MessageFromTextBlock);
            }
            else
            {
                // In the filtered view the selected row goes through _index, so in the example
                // above clicking row 1 shows _msg[2].
                this._handler = (sender, e) =>
                _uiInterCh.DisplayContactsBox_OnMouseLeftButtonUp(sender, e, DisplayContactsBox, msgTable, DisplayContactsBox.SelectedIndex == -1 ? null : _msg[_index[DisplayContactsBox.SelectedIndex]], ContBox, MessageFromTextBlock);
            }
            
            DisplayContactsBox.MouseLeftButtonUp += _handler;

            // Wait for the scan progress to finish, then show the completion dialog
            // Do not call Class objects by main thread - thread issues!
            if (_worker.IsBusy)
            {
                // The cancel path of Worker_DoWork shows the completion dialog, so the scan counts
                // as completed and a later Display does not show it again.
                _worker.CancelAsync();
                _scanCompleted = true;
            }
            else if (_scanCompleted != true)
            {
                ProgressPanel.Dispatcher.Invoke((System.Action)(() => { ProgressPanel.Visibility = Visibility.Hidden; }));
                ActionGrid.Dispatcher.Invoke((System.Action)(() => { ActionGrid.Visibility = Visibility.Visible; }));

                Thread thread = new Thread(PopUpWindow =>
                {
                    this.PopUpWindow("scanComplete");
                });
                thread.Start();
                _scanCompleted = true;
            }

            // Trial warning
            var licence = new HwSwInfo();
            licence.SetFromFile();
            var whichLicense = licence.GetLicenseType();
            // A Trial licence passes the deleted-message count and the total message count to
            // TrialWarningDisplay.
            if (whichLicense == "Trial")
            {
                var stackPanel = new StackPanel();
                stackPanel = _uiInterCh.TrialWarningDisplay(stackPanel, _functionalities.GetDelMsgNo(), _functionalities.GetMsgNo());
            }
            
        }

        public void PopUpWindow(string purpose)
        {
            // The 100 ms sleep runs on the calling thread, which is why callers start PopUpWindow
            // on a new thread.
            Thread.Sleep(100);
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                PopUpWin popUp = new PopUpWin();
                // Other purposes show an unconfigured PopUpWin; ShowDialog is modal and blocks its
                // Dispatcher callback until the dialog closes.
                if (purpose == "scanComplete")
                {
                    popUp = _functionalities.ScanCompletedDialog(popUp);
                }
                popUp.ShowDialog();
            }));
        }

        private void InitiateProgressBarWorker()
        {
            // Both flags are needed: without them CancelAsync in Display and ReportProgress in
            // Worker_DoWork throw InvalidOperationException.
            _worker.WorkerSupportsCancellation = true;
            _worker.WorkerReportsProgress = true;
            _worker.DoWork += Worker_DoWork;
            _worker.ProgressChanged += Worker_ProgressChanged;
            // Started from the constructor on the UI thread, so ProgressChanged is raised there
            // and can set the bar directly.
            _worker.RunWorkerAsync();
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            if (worker != null)
            {
                // There are 100 steps of 150 ms each, about 15 s, independent of the real scan
                // progress. If the worker is never cancelled, the bar stops at 99 and Display
                // handles completion instead.
                for (int i = 0; i < 100; i++)
                {
                    if (worker.CancellationPending)
                    {
                        // On cancel the bar jumps to 100 before the panels change; Invoke is
                        // needed because this runs on a worker thread.
                        worker.ReportProgress(100); // Don't touch!
                        Thread.Sleep(100);

                        ProgressPanel.Dispatcher.Invoke((System.Action)(() => { ProgressPanel.Visibility = Visibility.Hidden; }));
                        ActionGrid.Dispatcher.Invoke((System.Action)(() => { ActionGrid.Visibility = Visibility.Visible; }));
                        Thread thread = new Thread(PopUpWindow =>
                        {
                            this.PopUpWindow("scanComplete");
                        });
                        thread.Start();

                        // Marks this run as cancelled in the DoWork result before leaving the
                        // loop.
                        e.Cancel = true;
                        return;
                    }
                    worker.ReportProgress(i);
                    System.Threading.Thread.Sleep(150);
                }
            }
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // A report of 42, for example, sets the bar to 42 and the text to "42%".
            ProgressBar.Value = e.ProgressPercentage;
            ProgressBarBlock.Text = e.ProgressPercentage.ToString() + "%";
        }

        /// <summary>展示管理界面</summary>
        public void NewEngine(Window win)
        {
            // The sleep blocks the calling thread. Afterwards this window is hidden and win is
            // shown modally on the UI thread; nothing here shows this window again after win
            // closes.
            Thread.Sleep(500);
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                this.Visibility = Visibility.Hidden;
                win.ShowDialog();
            }));
        }
    }
}
