using System;
using System.Collections.Generic;
using System.Linq;
using Scan;
using Account;
using Export;
using PopUp;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Dependencies;
using System.Windows.Input;
using System.Threading;
using System.Windows.Documents;
using System.Diagnostics;
using System.Windows.Navigation;
using System.Net;
using System.Net.Mail;
using System.ComponentModel;
using System.Globalization;
using Root;


namespace Interface
{
    /*
     * This class contains all the functions used to control the system's behaviour. These functions are called in the mainScreen.xmal.cs
     */
    public class Functionalities
    {
        /// <summary>
        /// These defaults are overwritten by SetFromFile before the About and Activate dialogs use
        /// them.
        /// </summary>
        private string _version = "ER245 Beta v0.1";
        private string _versionType = "Trial";
        private string _email = "";
        private BackgroundWorker _worker = new BackgroundWorker();
        
     
        /*
            Function used to pull the sms and contacts from the device and read their data.
         */
        public bool SetScan()
        {
            /*
            * This call set the xml of sms and the directories of  the contacts in order to be read
            */
            if (!_scan.pullSmsWaCont())
            {
                return false;
            }
            //Read the messages from the sms xml
            _scan.SetSms();

            //Set the contacts from the whatsapp database
            _scan.SetContacts();
            _contacts = _scan.GetContacts();
            // _contactsLength is fixed here. Later code loops to this value, so contacts added to
            // the list afterwards are ignored until the next scan.
            _contactsLength = _contacts.Count;

            _scan.SetContactsDb();
            _contactsDb = _scan.GetContactsDb();

            _dataContacts = _scan.GetDataContacts();

            return true;
        }

        //Instance of the classes used into this class
        private UIinteractionChanges _uiInterCh = new UIinteractionChanges();
        private MixPanelHandler _mixPanel = new MixPanelHandler();
        private ScanClass _scan = new ScanClass();

        //Array with all the contacts
        //Example: "000000-1111111@"
        private List<string> _contacts = new List<string>();

        //Array that contains data contacts get from the disk
        private string[,] _dataContacts = new string[1000,3];

        //Array that contains the number of all contacts with messages
        private int _contactsLength;

        //Array that contains the panels contains after the scan
        private DockPanel[] _contactsPanel= new DockPanel[10000];
        //Array that contains the blocks containing names of contacts
        private TextBlock[] _contactsBlocks = new TextBlock[10000];
        //Array that contains the checkboxes for contacts
        private CheckBox[] _contactsBox = new CheckBox[10000];
        //List that contains the panels contains the name of contacts and their checkbox
        private List<DockPanel> _dispContactsList = new List<DockPanel>();

        //Dictionary that contains names of contacts from the disk
        //Eg. contact number = contact name
        private Dictionary<string, string> _contactsDb = new Dictionary<string, string>();

        //Dictionaries containing the dates for messages, messages, state and delete state.The key is the number of the contact(eg."<number>@s.whatsapp.net")
        private Dictionary<string, List<string>> _date = new Dictionary<string, List<string>>();
        private Dictionary<string, List<string>> _msg = new Dictionary<string, List<string>>();
        private Dictionary<string, List<string>> _state = new Dictionary<string, List<string>>();
        private Dictionary<string, List<string>> _delState = new Dictionary<string, List<string>>();

        //Array that contains the panel contains the date, message and the delete state
        //Eg. msgPanel[0]= ' 09 Apr 19:45, "Hello",isDeleted:false '
        private StackPanel[] _msgPanel = new StackPanel[10000];
        //Array that contains the dates in the messages panels
        private TextBlock[] _dateBloks = new TextBlock[10000];
        //Array that contains border in the panel for messages and date
        private Border[] _msgBorder = new Border[10000];
        private StackPanel[] _borderPanel = new StackPanel[10000];
        //Array that contains the blocks containing the message text for recovered messages
        private TextBlock[] _msgBloks = new TextBlock[10000];
        //Array that contains the checkboxes for message
        private CheckBox[] _msgBox = new CheckBox[10000];
        //Array that contains the recover deleted messages visual elements
        private Border[] _msgDelIcon = new Border[10000];
        
        //This two dimensional array is going to have on first dimension the number of contains
        //On second dimension, we save the panels containing dates and messages
        //Eg. msgList[[2] = ' 09 Apr 19:45, "Hello",isDeleted:false ',' 09 Apr 19:46, "Hi",isDeleted:true '
        private List<StackPanel>[] _dispMsgList = new List<StackPanel>[10000];

        //Instace of the calls used into the class
        private ExportClass _export = new ExportClass();
        
        //Array that contains all the matches for the search
        private string[,] _searchResults = new string[10000,5];

        /*
        * Local variables
        */
        //Hold the number of messages recovered from database
        private int _counterMsg;
        //Holds the number of recovered deleted messages
        private int _counterDelMsg;
        //Holds the number of contacts that reached the limit
        private int _counterContact;
        private ActivationWindow _account;
        private int _searchResultsLength;

        /*
        * This function loads the recovered data to the interface in a human readable format.
        * dispContactsList : on each position, there is an entry data like contact name and his checkbox.
        * dispMsgList      : on each position, contains all messages (data,message and status(sent/received) from the respective contact
        */
        public void LoadProgress(Window win)
        {
            _date = _scan.GetDate();
            _msg = _scan.GetMessage();
            _state = _scan.GetState();
            _delState = _scan.GetDelState();

            HwSwInfo info = new HwSwInfo();
            info.SetFromFile();
            // The licence is read once here and passed down, so all contacts in one load use the
            // same gating.
            string licenseType = info.GetLicenseType();
            
            // _dispContactsList is only appended to and the Trial counters are never reset, so
            // calling this twice duplicates the contacts and carries the counters over.
            for (int i = 0; i < _contactsLength; i++)
            {
                //Set contacts elements with their data
                _contactsBlocks[i] = new TextBlock();
                _contactsBox[i] = new CheckBox();
                _contactsPanel[i] = new DockPanel();
                // An empty stored name falls back to the raw contact key, so every row always
                // shows some text.
                if (_contactsDb[_contacts[i]] != "")
                {
                    _contactsBlocks[i].Text = _contactsDb[_contacts[i]];
                }
                else
                {
                    _contactsBlocks[i].Text = _contacts[i];
                }
            
            
                _contactsBlocks[i].FontFamily = new FontFamily("Tahoma");
                _contactsBlocks[i].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                _contactsBox[i].HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
           
                _contactsPanel[i].Children.Add(_contactsBlocks[i]);
                _contactsPanel[i].Children.Add(_contactsBox[i]);
                _contactsPanel[i].Width = 270;
                _contactsPanel[i].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                _contactsPanel[i].Margin = new Thickness(15, 0, 0, 0);
                _dispContactsList.Add(_contactsPanel[i]);
                //Create the interface for messages
                SetMsgDisp(_date[_contacts[i]], _msg[_contacts[i]], _state[_contacts[i]],_delState[_contacts[i]], i,licenseType,win);

            }
        }

        /*
           * This function set the message interface for a specific contact
           */
        public void SetMsgDisp(List<String> date, List<string> msg, List<string> state, List<string> delState, int pos, string licenseType,Window win)
        {
            // pos must be below 10000, the size of _dispMsgList. The list is replaced on every
            // call, so rebuilding one contact drops its earlier panels.
            _dispMsgList[pos] = new List<StackPanel>();
            
            //Set the colors for the message panels

            SolidColorBrush white = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 133, 133, 133));
            SolidColorBrush mainColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 81, 214, 61));
            SolidColorBrush lightGray = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 223, 223, 223));

            ImageBrush delIcon = new ImageBrush();
            delIcon.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Dependencies;component/Resources/deletedIcon.png"));

            //Parsing over array of messages for each specific contact
            for (int j = 0; j < date.Count; j++)
            {
                //Create an stack panel for date and messages
                //On each of this panel will add the prevoisly panels which concatenete them into one panel
                _msgPanel[j] = new StackPanel();

                //Create text blocks containing informationsabout date and messages
                _dateBloks[j] = new TextBlock();
                //Create a border to be able to contain the deleted message border element
                _msgBorder[j] = new Border();
                //This stackpanel is the child of a border control.In the panel we add the text block with te message and the panel with checkbox and the deleted icon
                _borderPanel[j] = new StackPanel();
                //This block hold the message text
                _msgBloks[j] = new TextBlock();
                //Checkbox for selecting the message
                _msgBox[j] = new CheckBox();
                //The border for the deleted icon
                _msgDelIcon[j] = new Border();

               
                //Setting the date txtblock properties
                _dateBloks[j].FontFamily = new FontFamily("Tahoma");
                _dateBloks[j].HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                _dateBloks[j].Margin = new Thickness(0, 10, 0, 0);
                _dateBloks[j].Foreground = white;
     
                //Setting date format
                if (date[j] != "Date and Time could not be recovered")
                {
                    try
                    {
                        string[] dateTime = date[j].Split(' ');
                        string[] date1 = dateTime[0].Split('-');
                        string[] time = dateTime[1].Split(':');

                        int year = Convert.ToInt32(date1[0]);
                        int month = Convert.ToInt32(date1[1]);
                        int day = Convert.ToInt32(date1[2]);

                        // The numbers are read before the month and day strings are replaced with
                        // words, because Convert.ToInt32 needs the digits. A month outside 01-12
                        // keeps its digits, but the DateTime constructor then throws and the
                        // fallback text is used.
                        if (date1[1] == "01")
                        {
                            date1[1] = "Jan";
                        }
                        else if (date1[1] == "02")
                        {
                            date1[1] = "Feb";
                        }
                        else if (date1[1] == "03")
                        {
                            date1[1] = "Mar";
                        }
                        else if (date1[1] == "04")
                        {
                            date1[1] = "Apr";
                        }
                        else if (date1[1] == "05")
                        {
                            date1[1] = "May";
                        }
                        else if (date1[1] == "06")
                        {
                            date1[1] = "Jun";
                        }
                        else if (date1[1] == "07")
                        {
                            date1[1] = "Jul";
                        }
                        else if (date1[1] == "08")
                        {
                            date1[1] = "Aug";
                        }
                        else if (date1[1] == "09")
                        {
                            date1[1] = "Sep";
                        }
                        else if (date1[1] == "10")
                        {
                            date1[1] = "Oct";
                        }
                        else if (date1[1] == "11")
                        {
                            date1[1] = "Nov";
                        }
                        else if (date1[1] == "12")
                        {
                            date1[1] = "Dec";
                        }

                        if (date1[2] == "01")
                        {
                            date1[2] = "1st";
                        }
                        else if (date1[2] == "02")
                        {
                            date1[2] = "2nd";
                        }
                        else if (date1[2] == "03")
                        {
                            date1[2] = "3rd";
                        }
                        else if (date1[2] == "04")
                        {
                            date1[2] = "4th";
                        }
                        else if (date1[2] == "05")
                        {
                            date1[2] = "5th";
                        }
                        else if (date1[2] == "06")
                        {
                            date1[2] = "6th";
                        }
                        else if (date1[2] == "07")
                        {
                            date1[2] = "7th";
                        }
                        else if (date1[2] == "08")
                        {
                            date1[2] = "8th";
                        }
                        else if (date1[2] == "09")
                        {
                            date1[2] = "9th";
                        }
                        else if (date1[2] == "21")
                        {
                            date1[2] = "21st";
                        }
                        else if (date1[2] == "22")
                        {
                            date1[2] = "22nd";
                        }
                        else if (date1[2] == "23")
                        {
                            date1[2] = "23rd";
                        }
                        else if (date1[2] == "31")
                        {
                            date1[2] = "31st";
                        }
                        else
                        {
                            date1[2] = date1[2]+"th";
                        }

                        DateTime auxDate = new DateTime(year, month, day);
                        // "dddd" uses the current culture, so the weekday is localised while the
                        // month abbreviation is always the English text set above. Only hours and
                        // minutes are shown; any seconds are dropped.
                        _dateBloks[j].Text = auxDate.ToString("dddd")+" "+date1[2]+" "+date1[1] + " " + date1[0] + ", " + time[0] + ":" + time[1];
                    }
                    catch(Exception)
                    {
                        // Every parse or date error ends here, so a bad date never stops the
                        // message from being shown.
                        _dateBloks[j].Text = "Date and Time could not be recovered";
                    }
                }
                else
                {
                    _dateBloks[j].Text = date[j];
                }

                //Setting the message bloks properties
                _msgBloks[j].Text = msg[j];
                _msgBloks[j].FontFamily = new FontFamily("Tahoma");
                // The bubble width follows the window width at load time: a 1000-wide window gives
                // 300. Resizing later does not change it, and a window narrower than 400 gives a
                // negative width, which WPF rejects.
                _msgBloks[j].Width = win.Width / 2 - 200;
                _msgBloks[j].TextWrapping = System.Windows.TextWrapping.Wrap;

                //Setting the messages panel to have rounded corners
                _msgBorder[j].CornerRadius = new System.Windows.CornerRadius(10, 10, 10, 10);

                //Checking if the message is deleted
                int aux =0;
                // Any value other than "0" counts as deleted, here and in the scan report. The
                // search table shows the icon only for exactly "1".
                if (delState[j] != "0")
                {
                    //When is deleted add the message deleted icon to clarify this thing
                    _msgDelIcon[j].Background = delIcon;
                    _msgDelIcon[j].Width = 10;
                    _msgDelIcon[j].Height = 13;
                    // aux moves 10 units of padding from the top of the bubble to the bottom, from
                    // 10/10 to 0/20, to leave room for the 13-high deleted icon.
                    aux = 10;
                    //This is only for the trial. 
                    //The counter is 0, because the first message will be left unchanged,
                    //The remaining were going to be covered
                    if (licenseType == "Trial" )
                    {
                        if (_counterDelMsg > 0)
                        {
                            // TextLink replaces the message block's content, so the covered text
                            // is no longer in the UI. The original text still remains in _msg and
                            // can still be found by Search.
                            _msgBloks[j] = TextLink(_msgBloks[j], true);
                        }
                    }
                    _counterDelMsg++;
                }
                //These messages will be just covered for the Trial version
                else if (licenseType == "Trial")
                {
                    //We left one message per contact and only 4 messages from the first contact
                    if (pos > _counterContact || _counterMsg > 4)
                    {
                        _msgBloks[j] = TextLink(_msgBloks[j], false);
                    }
                }
                // Deleted messages are counted here too, so they also use up the Trial allowance
                // for ordinary messages.
                _counterMsg++;

                //This is for the sent/recived panels which clarify the user about the fact that the message was sent by him and the other contact or is a recived message
                if (Convert.ToInt32(state[j]) == 1)
                {
                    //Left
                    _msgBorder[j].Margin = new Thickness(25, 10, 10, 5);
                    _msgBorder[j].Background = lightGray;
                    _msgBorder[j].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    _msgBorder[j].Padding = new Thickness(20, 10 - aux, 15, 10 + aux);
                    _msgBox[j].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    _msgBox[j].Margin = new Thickness(-27, -15, 0, 0);
                    _msgDelIcon[j].HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    _msgDelIcon[j].Margin = new Thickness(30, 0, -30, 0);
                }
                else
                {
                    //Right
                    _msgBorder[j].Margin = new Thickness(10, 10, 10, 25);
                    _msgBorder[j].Background = mainColor;
                    _msgBorder[j].HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    _msgBorder[j].Padding = new Thickness(15, 10 - aux, 20, 10 + aux);
                    _msgBox[j].HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                    _msgBox[j].Margin = new Thickness(0, -15, -27, 0);
                    _msgBloks[j].Foreground = Brushes.White;
                    _msgDelIcon[j].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    _msgDelIcon[j].Margin = new Thickness(-30, 0, 30, 0);
                }
                //Add the checkbox and the message to the panel
                _borderPanel[j].Children.Add(_msgBox[j]);
                _borderPanel[j].Children.Add(_msgDelIcon[j]);
                _borderPanel[j].Children.Add(_msgBloks[j]);
                //Add the messages panel to the border
                _msgBorder[j].Child = _borderPanel[j];
                //Add the date and message in one panel
                _msgPanel[j].Children.Add(_dateBloks[j]);
                _msgPanel[j].Children.Add(_msgBorder[j]);
                
                _dispMsgList[pos].Add(_msgPanel[j]);
            }
            //Here we check the number of contacts which were parsed to see if it has reached the limmit
            if (_counterMsg < 4)
            {
                _counterContact++;
            }
        }

        /*
           * This function is called for the contacts who reached the limmit for the Trial version
           */
        private TextBlock TextLink(TextBlock txt, bool del)
        {
            Hyperlink myHyperlink = new Hyperlink();
            
            myHyperlink.NavigateUri = new Uri("https://www.vendor.example/?edd_action=add_to_cart&download_id=12504/&utm_source=Software&utm_medium=ER245&utm_campaign=4.0.0");
            if (del)
            {
                myHyperlink.Inlines.Add("To see this deleted message please upgrade to the full version of SmartPhone Recovery PRO.");
            }
            else
            {
                myHyperlink.Inlines.Add("To see this message please upgrade to the full version of SmartPhone Recovery PRO.");
            }
            myHyperlink.Foreground = Brushes.DodgerBlue;
            //Add handler for navigating to the link
            myHyperlink.RequestNavigate += new RequestNavigateEventHandler(Hyperlink_RequestNavigate);

            //Add Hyperlink to Inlines array of Text       
            txt.Text = "";
            txt.Inlines.Add(myHyperlink);
            return txt;
        }

        /*
            Function that is used to navigate to a web page for the Trial hint
        */
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            //When link clicked open the browser
            Process.Start(e.Uri.ToString());
        }

        /*
            Functions for getting different data from the Functionalities class
        */
        public int GetSize()
        {
            return _contactsLength;
        }
        public List<DockPanel> GetContactsList()
        {
            return _dispContactsList;
        }
        public List<string> GetContactsForDelMsg()
        {
            return _scan.GetContactsForDelMsg();
        }
        public string[,] GetDataContacts()
        {
            return _dataContacts;
        }
        /// <summary>
        /// Entries stay null for positions not yet built by SetMsgDisp.
        /// </summary>
        public List<StackPanel>[] GetMsgList()
        {
            return _dispMsgList;
        }
        public int GetDelMsgNo()
        {
            return _counterDelMsg;
        }
        public int GetMsgNo()
        {
            return _counterMsg;
        }

        /*
            Click event called by the Show Only Deleted Messages button that toggles between displaying all messages and display only deleted ones.
        */
        public void ShowOnlyDelOrAll(object sender, EventArgs e, ref bool showOnlyDel,MainScreen.Dlg display,CheckBox chk,ListBox listBox)
        {
            Button btn = (Button)sender;
            if (showOnlyDel == true)
            {
                showOnlyDel = false;
            }
            else
            {
                showOnlyDel = true;
            }
  
            display.Invoke();
            _uiInterCh.CheckContactsThirdState(listBox,chk);

        }

        /*
            Click event for the Export button.Calls the export function depending on the data the user wants to export (sms or search results).
        */
        public void ExportCsv(object sender, EventArgs e, ListBox listBox, List<StackPanel>[] msg, CheckBox chk,ScrollViewer viewer)
        {
            // Only an explicit false stops the export. The indeterminate state (null) counts as a
            // selection.
            if (chk.IsChecked == false)
            {
                //Error message when nothig is checked to be exported
                MessageBox.Show("You did not select anything to export.\nPlease select some data!\n\nEg. Thick the checkbox of a contact");
                _mixPanel.BackgroundWorkerMixPanel(_mixPanel.BtnExport);
                return;
            }

            // Both exports always run one after the other, whichever table is showing.
            _export.CsvSms(listBox,msg);
            _export.CsvSearch(viewer);

            _mixPanel.BackgroundWorkerMixPanel(_mixPanel.BtnExport);
        }

        /*
            Click event to call the sendData function to initiate the start of a new scan.
        */
        public void NewScan(object sender, RoutedEventArgs e)
        {
            _mixPanel.BackgroundWorkerMixPanel(_mixPanel.BtnNewScan);
        }

        /*
            Click event that stops the data recovery
        */
        public void StopScan(object sender, RoutedEventArgs e,Thread scanThread,StackPanel progressPanel,System.Windows.Controls.Primitives.UniformGrid actionGrid)
        {
            // Thread.Abort raises ThreadAbortException inside the scan thread. Whatever state that
            // thread held is left where it stopped.
            scanThread.Abort();
            MessageBox.Show("You interrupted the recovery process!");
            // The dispatcher runs each change on the thread that owns the control, so this method
            // can be called from any thread.
            progressPanel.Dispatcher.Invoke(new System.Action((() =>
            {
                progressPanel.Visibility = System.Windows.Visibility.Hidden;
            })), new object[] { });
            actionGrid.Dispatcher.Invoke(new System.Action((() =>
            {
                actionGrid.Visibility = System.Windows.Visibility.Visible;
            })), new object[] { });
        }

        /*
            Click event from the Activate button that initiates the activation of the free version furthermore the upgraded version.
        */
        public void Activate(object sender,EventArgs e)
        {
            //Function SetFromFile() get the data from .dll file with versions
            SetFromFile();
            _mixPanel.BackgroundWorkerMixPanel(_mixPanel.BtnActivateMenu);
            //Creating an instance for the ActivationWindow class
            if (_versionType != "Enterprise")
            {
                _account = new ActivationWindow();
                _account.Show();
                _account.ActivationPopUpText.Visibility = System.Windows.Visibility.Visible;
                _account.InstructionText1.Visibility = System.Windows.Visibility.Hidden;
                if (_versionType == "Trial")
                {
                    _account.InstructionText3.Visibility = System.Windows.Visibility.Visible;
                    _account.FreeBtnTxt.Text = "Continue with Trial";
                    _account.trialText.Visibility = System.Windows.Visibility.Visible;
                    _account.deviceText.Visibility = System.Windows.Visibility.Visible;
                    _account.deviceContinueText.Visibility = System.Windows.Visibility.Visible;
                    _account.RecoverTxt.Visibility = System.Windows.Visibility.Visible;
                    _account.FamilyTxt.Visibility = System.Windows.Visibility.Visible;
                    _account.upgradeText.Margin = new Thickness(120, -20, 0, 0);
                    _account.FamilyTxt.Margin = new Thickness(40, 0, 0, 0);
                    _account.FreeButton.Width = 150;
                    _account.BuyButton.Margin = new Thickness(-70, -30, 255, 0);
                }
                else
                {
                    _account.InstructionText2.Visibility = System.Windows.Visibility.Visible;
                    _account.FreeBtnTxt.Text = "Continue with Family";
                    _account.famillyText.Visibility = System.Windows.Visibility.Visible;
                    _account.devicesText.Visibility = System.Windows.Visibility.Visible;
                    _account.RecoverTxt2.Visibility = System.Windows.Visibility.Visible;
                    _account.EnterpriseTxt.Visibility = System.Windows.Visibility.Visible;
                    _account.upgradeText.Margin = new Thickness(210, -40, 0, 0);
                    _account.FreeButton.Width = 150;
                    _account.BuyButton.Margin = new Thickness(-70, -30, 255, 0);
                }
                _account.NextBtnTxt.Text = "Upgrade";
                // A new window and new handlers are created on every call. _account always points
                // to the latest window.
                _account.FreeButton.Click += AccountBtns;
                _account.NextButton.Click += AccountBtns;
            }
            else
            {
                MessageBox.Show("You already have the Enterprise version. No activation is required.");
            }
        }

        /*
            Click event called when the user press anything button in the pop up window properly to the function to close the window
        */
        public void AccountBtns(object sender, EventArgs e)
        {
            Button btn = (System.Windows.Controls.Button)sender;
            _account.Visibility = (System.Windows.Visibility)System.Windows.Visibility.Hidden;
        }

        /*
            Click event from the Buy button that redirects to the platform where the user can buy a new license.
        */
        public void Purchase(object sender, EventArgs e)
        {
            //Get the version fr changing the ulr of the buy page according to the version
            HwSwInfo info = new HwSwInfo();
            info.SetFromFile();
            string licenseType = info.GetLicenseType();
            // Any licence type other than Trial gets the second link, Enterprise included.
            if (licenseType == "Trial")
            {
                Process.Start("https://www.vendor.example/?edd_action=add_to_cart&download_id=12504/&utm_source=Software&utm_medium=ER245&utm_campaign=4.0.0");
            }
            else
            {
                Process.Start("https://www.vendor.example/?edd_action=add_to_cart&download_id=12506/&utm_source=Software&utm_medium=ER245E&utm_campaign=4.0.0 ");
            }
            _mixPanel.BackgroundWorkerMixPanel(_mixPanel.BtnBuyNow);
        }
        
        /*
            Click event from the Help button that redirects to the site where the user can get support for SmartPhone Recovery PRO
        */
        public void Help(object sender, EventArgs e)
        {
            Process.Start("https://www.vendor.example/support/ios-support/");
            _mixPanel.BackgroundWorkerMixPanel(_mixPanel.BtnHelp);
        }
        
        /*
            Click event from the Feedback button that initiates the display of a form, when the user can give us feedback about our software.
        */
        public void Feedback(object sender, EventArgs e)
        {
            
            PopUpWin popUp = new PopUpWin();//creating an instance of the PopUpWin class
            popUp.Show();
            popUp.SetLogo("popUp/feedback.png", 45, 50, new Thickness(75, 15, 0, 0));
            popUp.SetTitle("Please give us some feedback about our software",new Thickness(35,30,0,0),14);
            //Creating the layout
            StackPanel stk = new StackPanel();
            //Setting the stack panel where all the elements will be added and displayed in the pop up window,in this case will be the feedback from
            stk = popUp.StackStyle(stk,290,360);
            //Textblock for the feedback giving instructions
            TextBlock feedbackText = new TextBlock();
            feedbackText = popUp.TextStyle(feedbackText, 12, "How would you rate our your overall experience with our software?",
                new Thickness(0, 15, 0, 0), Brushes.Black);
            //Textblock for the feedback giving instructions
            TextBlock feedbackText2 = new TextBlock();
            feedbackText2 = popUp.TextStyle(feedbackText2, 12, "1 - Very bad, 10 - Excellent", new Thickness(0),
                Brushes.Black);
      
            //Creating a combobox to contain the optins for the feeback to be submited
            System.Windows.Controls.ComboBox cmb = new System.Windows.Controls.ComboBox();
            string[] list = new string[] { "10", "9", "8", "7", "6", "5", "4", "3", "2", "1" };
            cmb = popUp.ListBoxStyle(cmb, list, 0, 21, 50, new Thickness(5, 2, 5, 2));
            //Create a border to conatin the combobox
            Border border = new Border();
            border = popUp.BorderStyle(border, Brushes.White, 25, 60, new Thickness(0, 15, 0, 0), System.Windows.HorizontalAlignment.Left, true);
            border.Child = cmb;
            //Creating the button for submiting the feedback
            Button btn = new Button();
            //Creating the message about failing to submit the feedback
            TextBlock fail = new TextBlock();
            //Creating the border and the textblock for the email
            Border border4 = new Border();
            TextBlock email = new TextBlock();
            //Creating textbox for the comments
            TextBox input = new TextBox();
            //Creating a variable to get the email already inputed
            SetFromFile();

            //Checking if the email is valid or not
            if (_email == "")
            {
                //Creating the textblock for the email input if the email is invalid
                TextBox mail = new TextBox();
             
                mail = popUp.InputTextStyle(mail, Brushes.Gray, Brushes.White, "eg. name@mail.example", 21, 285, new Thickness(5, 2, 5, 2), btn, fail);
                border4 = popUp.BorderStyle(border4, Brushes.White, 25, 275, new Thickness(80, -25, 0, 0), System.Windows.HorizontalAlignment.Left, true);
                border4.Child = mail;
                // The lambda reads the combo selection and the text boxes when clicked, not now,
                // so it sends the values entered by then. A null SelectedItem throws.
                btn.Click += (sender2, e2) => GetFeedback(sender2, e2, cmb.SelectedItem.ToString(), mail.Text, input.Text);
                btn.IsEnabled = false;
                btn.Opacity = 0.5;
                fail.TextWrapping = TextWrapping.Wrap;
                fail = popUp.TextStyle(fail, 12, "Please enter a valid email address to be able to submit your feedback!", new Thickness(100, -30, 0, 0), Brushes.Red); 
            }
            //If there is an valid email from before, display the email saved in the file
            else
            {
                email = popUp.TextStyle(email, 14, _email, new Thickness(80, -23, 0, 0),
                Brushes.DodgerBlue);
                btn.Click += (sender2, e2) => GetFeedback(sender2, e2, cmb.SelectedItem.ToString(), _email, input.Text);
            }
           
            //Getting the comment textbox's properties from another function
            input.AcceptsReturn = true;
            input.TextWrapping = TextWrapping.Wrap;
            input = popUp.InputTextStyle(input, Brushes.Gray, Brushes.White, "Comments", 126, 345, new Thickness(5, 2, 5, 2));
            //Border for comments textbox
            Border border3 = new Border();
            border3 = popUp.BorderStyle(border3, Brushes.White, 130, 355, new Thickness(0, 15, 0, 0), System.Windows.HorizontalAlignment.Left, true);
            border3.Child = input;

            //Getting the button's properties for submit from another function
            btn = popUp.ButtonStyle(btn, 30, 90, "Submit", "popUp/submit.png",new Thickness(0,15,0,0),System.Windows.HorizontalAlignment.Left);
            //Add all elements to the pop up window container
            stk.Children.Add(feedbackText);
            stk.Children.Add(feedbackText2);
            stk.Children.Add(border);
            // The same test as above, so the added element always matches the branch that built
            // it.
            if(_email == "")
            {
                stk.Children.Add(border4);
            }
            else
            {
                stk.Children.Add(email);
            }
           
            stk.Children.Add(border3);
            stk.Children.Add(btn);
            stk.Children.Add(fail);
            popUp.SetContent(290, stk);
            _mixPanel.BackgroundWorkerMixPanel(_mixPanel.BtnFeedbackMenu);
        }
        private void GetFeedback(object sender, System.Windows.RoutedEventArgs e, string rate,string mail,string comment)
        {
            Button btn = (System.Windows.Controls.Button)sender;
            BackgroundWorkerEmail(rate,mail,comment);
            _mixPanel.BackgroundWorkerMixPanel(_mixPanel.BtnFeedbackSend);
        }

        //Sending the email with the feedback options
        private void EmailThread(object sender, System.ComponentModel.DoWorkEventArgs e, string rate, string mail, string comment)
        {
            // Runs on a BackgroundWorker thread. Port 587 with EnableSsl uses STARTTLS. An
            // exception here goes to the worker's completion result, which tells the user.
            // The mail account is not shipped: it comes from the environment of the machine.
            string account = Environment.GetEnvironmentVariable("FEEDBACK_SMTP_USER");
            using (SmtpClient Sender = new SmtpClient("smtp.gmail.com", 587))
            {
                Sender.Credentials = new NetworkCredential(account, Environment.GetEnvironmentVariable("FEEDBACK_SMTP_PASSWORD"));
                Sender.EnableSsl = true;
                // The body has three lines: the rating, the sender's email and the comment.
                Sender.Send(account, "support@vendor.example", "Feedback", rate + "\n" + mail + "\n" + comment);
            }
        }
        private void BackgroundWorkerEmail(string rate, string mail, string comment)
        {
            // A new worker for every send, so several feedback sends can run at once.
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (object sender, DoWorkEventArgs e) => EmailThread(sender, e, rate, mail, comment);
            worker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) =>
            {
                if (e.Error != null)
                {
                    MessageBox.Show("Your feedback could not be sent.\n\nPlease try again!");
                }
            };
            worker.RunWorkerAsync();
        }

        /*
           Click event from the Share button that initiates the display of a form.This form will allow the user to share information vie various social media platforms or email.
       */
        public void Share(object sender, EventArgs e)
        {
            PopUpWin popUp = new PopUpWin();//creating an instance of the PopUpWin class
            popUp.Show();
            popUp.SetLogo("popUp/share.png", 45, 50, new Thickness(75, 15, 0, 0));
            popUp.SetTitle("Tell your friends about our software",new Thickness(35,30,0,0),14);
            //Creating the layout
            StackPanel stk = new StackPanel();
            stk = popUp.StackStyle(stk,250,200);

            //For each type of sharing create buttons with specif text and image
            stk = CreateButtons(stk,popUp,"Share via Facebook","popUp/socialFb.png");
            stk = CreateButtons(stk, popUp, "Share via Google Plus", "popUp/socialG.png");
            stk = CreateButtons(stk, popUp, "Share via Twitter", "popUp/socialT.png");
            stk = CreateButtons(stk, popUp, "Share via Email", "popUp/social.png");
            popUp.SetContent(290, stk);
            _mixPanel.BackgroundWorkerMixPanel(_mixPanel.BtnShare);
        }

        /*
            This function is called for each type of sharing, and will create different buttons properly to the each type of sharing(Facebook,Google+,Twitter)
        */
        private StackPanel CreateButtons(StackPanel stk, PopUpWin popUp, string name, string path)
        {
            Button btn = new Button();
            btn = popUp.ButtonStyle(btn, 50, 200, name, path, new Thickness(0, 5, 0, 0), System.Windows.HorizontalAlignment.Left);
            stk.Children.Add(btn);

            return stk;
        }

        /*
            Click event from the About buttn that initiates the display of a form, where the user can find informations about our software.
        */
        public void About(object sender, EventArgs e)
        {
            //Getting the values of version and status from the file
            SetFromFile();

            PopUpWin popUp = new PopUpWin();//creating an instance of the PopUpWin class
            popUp.Show();
            popUp.SetLogo("menu/about.png", 20, 10, new Thickness(160, 26, 0, 0));
            popUp.SetTitle("About SmartPhone Recovery Pro", new Thickness(35, 30, 0, 0), 14);
            //Creating the layout
            StackPanel stk = new StackPanel();
            stk = popUp.StackStyle(stk, 290, 420);

            TextBlock copyright = new TextBlock();
            copyright.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            copyright = popUp.TextStyle(copyright, 12, "Powered by Vendor Labs",
                new Thickness(0, 10, 0, 0), Brushes.Black);

            TextBlock versionTxt = new TextBlock();
            versionTxt.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            versionTxt = popUp.TextStyle(versionTxt, 12, "Version: "+_version,
                new Thickness(0, 10, 0, 0), Brushes.Black);

            TextBlock statusTxt = new TextBlock();
            statusTxt.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            TextBlock statusTxt1 = new TextBlock();
            statusTxt1.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            if (_versionType == "Trial")
            {
                statusTxt = popUp.TextStyle(statusTxt, 12, "Status:", new Thickness(-30, 10, 0, 0), Brushes.Black);
                statusTxt1 = popUp.TextStyle(statusTxt1, 12, "Trial", new Thickness(35, -14, 0, 0), Brushes.Red);
            }else if(_versionType == "Family")
            {
                statusTxt = popUp.TextStyle(statusTxt, 12, "Status:", new Thickness(-35, 10, 0, 0), Brushes.Black);
                statusTxt1 = popUp.TextStyle(statusTxt1, 12, "Family", new Thickness(40, -14, 0, 0), Brushes.DodgerBlue);
            }
            else
            {
                statusTxt = popUp.TextStyle(statusTxt, 12, "Status:", new Thickness(-50, 10, 0, 0), Brushes.Black);
                statusTxt1 = popUp.TextStyle(statusTxt1, 12, "Enterprise", new Thickness(50, -14, 0, 0), Brushes.LimeGreen);
            }
            

            TextBlock companyJourney = new TextBlock();
            companyJourney.TextWrapping = TextWrapping.Wrap;
            companyJourney = popUp.TextStyle(companyJourney, 12, "Vendor Labs' journey has been a long one starting back in 2003 - every successful company has a compelling story to tell and ours is no different.",
                new Thickness(0, 20, 0, 0), Brushes.Black);

            TextBlock companyNote = new TextBlock();
            companyNote.TextWrapping = TextWrapping.Wrap;
            companyNote = popUp.TextStyle(companyNote, 12, "Many companies may want to hide their metamorphosis from one thing to another, but here at Vendor Labs, we feel it's enlightning and interesting to know and share. Our software solutions are all developed in line with our aim to provide data recovery services to the mass consumer market. We hope you will all continue to be a part of our journey.",
                new Thickness(0, 20, 0, 0), Brushes.Black);

            TextBlock site = new TextBlock();
            site = popUp.TextStyle(site, 12, "Visit",
                new Thickness(0, 0, 0, 0), Brushes.Black);

            TextBlock siteLink = new TextBlock();
            siteLink = popUp.TextStyle(siteLink, 12, "www.vendor.example", new Thickness(25, -15, 0, 0),
                 Brushes.DodgerBlue);

            TextBlock copyright2 = new TextBlock();
            copyright2.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            copyright2 = popUp.TextStyle(copyright2, 12, "Vendor Labs 2014 All rights reserved.",
                new Thickness(0, 20, 0, 0), Brushes.Black);

            stk.Children.Add(copyright);
            stk.Children.Add(versionTxt);
            stk.Children.Add(statusTxt);
            stk.Children.Add(statusTxt1);
            stk.Children.Add(companyJourney);
            stk.Children.Add(companyNote);
            stk.Children.Add(site);
            stk.Children.Add(siteLink);
            stk.Children.Add(copyright2);
            popUp.SetContent(290, stk);
        
        }

        /*
            Event for user Enter keypress used to submit the search
        */
        public void EnterKeyDown(object sender, KeyEventArgs e, string searchString, StackPanel headTable1, StackPanel headTable2, Grid smsTable, Grid searchTable, ScrollViewer scrollViewer, Window win)
        {
            // The order is required: Search fills _searchResults, the header switches to search
            // columns, both tables are hidden, and the search table is then rebuilt and shown
            // again.
            if (e.Key == Key.Enter)
            {
                object sender2 = new object();
                RoutedEventArgs e2 = new RoutedEventArgs();
                Search(sender2, e2,searchString);
                SetTableHeadForSearch(sender2, e2,headTable1,headTable2,scrollViewer);
                ClearTables(sender2, e2, smsTable, searchTable);
                SetTableForSearch(sender2, e2, searchTable, scrollViewer, win, headTable1);
            }
        }

        /*
            Search function for the search bar. This will search for a contact or a message here.
        */
        public void Search(object sender, RoutedEventArgs e,string searchString)
        {
            //Instance variable to hold the number of entries
            int count = 0;
            //Instance variable to hold search results
            string[,] dataContacts = new string[1000, 3];
            dataContacts = GetDataContacts();
            // One row for every contact field and every message, so any number of matches fits.
            _searchResults = new string[dataContacts.Length + _msg.Values.Sum(list => list.Count), 5];
            //Search for contact matchig
            foreach (string msg in dataContacts)
            {
                if (msg != null && msg.ToLower().Contains(searchString.ToLower()) && searchString != "")
                {
                    _searchResults[count, 0] = "Contact";
                    _searchResults[count, 1] = msg;
                    _searchResults[count, 2] = "N/A";
                    _searchResults[count, 3] = "N/A";
                    _searchResults[count, 4] = "0";
                    count++;
                }
            }
            /*
                Iterating over all message dictionary contacts, searching for a mach in messages and storing the results if an entry was found.
            */
            foreach (string key in _msg.Keys)
            {
                int m = 0;
                // m indexes the parallel _date and _delState lists of the same contact, so it must
                // advance for every message, including the ones that do not match.
                foreach (string msg in _msg[key])
                {
                    if (msg != null && msg.ToLower().Contains(searchString.ToLower()) && searchString != "")
                    {
                        _searchResults[count, 0] = "Message";
                        _searchResults[count, 1] = msg;
                        _searchResults[count, 2] = key;
                        // A date containing "D", such as the not-recovered text, is shown as
                        // "N/A". The raw stored date, not the formatted one, goes into the table.
                        if (_date[key][m].Contains("D"))
                        {
                            _searchResults[count, 3] = "N/A";
                        }
                        else
                        {
                            _searchResults[count, 3] = _date[key][m];
                        }
                        _searchResults[count, 4] = _delState[key][m];
                        count++;
                    }
                    m++;
                }
            }
            // _searchResultsLength is still set to 0, so the table is emptied after this message.
            if (count == 0)
            {
                MessageBox.Show("No results were found");
            }
            _searchResultsLength = count;
        }

        /*
            Create the header of the table for search
        */
        public void SetTableHeadForSearch(object sender, RoutedEventArgs e, StackPanel stk1, StackPanel stk2, ScrollViewer viewer)
        {
            // Assumes the header panels already have at least three children in the order label,
            // checkbox, third column. The borders added below become index 3, and in stk2 also
            // index 4, which SetTableHeadForMessages removes again. When the search header is set
            // already, it is left as it is, so a second search adds no more borders.
            if (stk1.Children.Count > 3)
            {
                return;
            }
            stk1.Children[2].Visibility = System.Windows.Visibility.Visible;
            stk2.Children[2].Visibility = System.Windows.Visibility.Visible;
            stk2.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            stk2.Margin = new Thickness(0, 5, 125, 0);
            CheckBox chk = (CheckBox)stk1.Children[1];
            chk.Margin = new Thickness(-80, 0, 0, 0);
            // The handler is added each time the header switches to search, so after several
            // switches one click runs it several times. The end result is still the same checked
            // state.
            chk.Click += (sender2, e2) => SearchChckBoxes(sender2, e2, viewer);
            TextBlock txt = (TextBlock)stk1.Children[0];
            txt.Text = "Type";
            txt.Margin = new Thickness(-10, 0, 0, 0);
            Border boarder = new Border();
            boarder = SearchBorderStyle(boarder, new Thickness(-492, -5, 0, 0));
            stk1.Children.Add(boarder);
            Border boarder2 = new Border();
            boarder2 = SearchBorderStyle(boarder2, new Thickness(-411, -5, 0, 0));
            stk2.Children.Add(boarder2);
            TextBlock txt1 = (TextBlock)stk2.Children[0];
            txt1.Margin = new Thickness(70, 0, 0, 0);
            txt1.Text = "Contact";
            Border boarder3 = new Border();
            boarder3 = SearchBorderStyle(boarder3, new Thickness(-109, -5, 0, 0));
            stk2.Children.Add(boarder3);
            TextBlock txt2 = (TextBlock)stk2.Children[2];
            txt2.Margin = new Thickness(100, 0, 0, 0);
            TextBlock txt3 = (TextBlock)stk2.Children[1];
            txt3.Text = "";
        }

        /*
            Method that is called for the resulted table checkboxes
        */
        private void SearchChckBoxes(object sender, EventArgs e, ScrollViewer viewer)
        {
            CheckBox chk = (CheckBox)sender;
            // Relies on SetTableForSearch: the viewer content is a StackPanel of rows whose first
            // child is the row checkbox.
            StackPanel stk = (StackPanel)viewer.Content;
            CheckBox chk1;
            //If the checkbox is checked all checkboxes of the resulted entries are checked
            if (chk.IsChecked == true)
            {
                foreach (StackPanel child in stk.Children)
                {
                    chk1 = (CheckBox)child.Children[0];
                    chk1.IsChecked = true;
                }
            }
            //if the checkbox is unchecked all checkboxes of the resulted entries are unchecked
            else
            {
                foreach (StackPanel child in stk.Children)
                {
                    chk1 = (CheckBox)child.Children[0];
                    chk1.IsChecked = false;
                }
            }
        }

        /*
            Method that is called for the resulted table checkboxes to set the third state. this method counts all the entries that are selected to set the checkbox to the main one. 
            If the count = the number of entries, then the checkbox will be checked else the check box will have the inderterminate state.
        */
        private void SearchChckBoxesThirdState(object sender, EventArgs e, ScrollViewer viewer, StackPanel tableHead)
        {
            CheckBox chk = (CheckBox)sender;
            StackPanel stk = (StackPanel)viewer.Content;
            CheckBox chk1 = (CheckBox)tableHead.Children[1];
            CheckBox chk2;
            if (chk.IsChecked == true)
            {
                //Count contacts
                int count = 0;
                foreach (StackPanel child in stk.Children)
                {
                    chk2 = (CheckBox)child.Children[0];
                    if (chk2.IsChecked == true)
                    {
                        count++;
                    }
                }
                //Setting the check state
                if (count == stk.Children.Count)
                {
                    chk1.IsChecked = true;
                }
                else
                {
                    chk1.IsChecked = null;
                }
            }
            else
            {
                //Count contacts
                int count1 = 0;
                foreach (StackPanel child in stk.Children)
                {
                    chk2 = (CheckBox)child.Children[0];
                    if (chk2.IsChecked == true)
                    {
                        count1++;
                    }
                }
                //setting the check state
                if (count1 == 0)
                {
                    chk1.IsChecked = false;
                }
                else
                {
                    chk1.IsChecked = null;
                }
            }

        }

        /*
            This method is used to get the data in the search results and set the table properly.
        */
        public void SetTableForSearch(object sender, RoutedEventArgs e, Grid grid, ScrollViewer viewer,Window win, StackPanel tableHead)
        {
            // The old rows are cleared first, so the table shows only the current
            // _searchResultsLength rows.
            StackPanel panel1 = (StackPanel)viewer.Content;
            panel1.Children.Clear();
            Border boarder = (Border)grid.Parent;
            boarder.Visibility = System.Windows.Visibility.Visible;
            StackPanel[] stk = new StackPanel[_searchResultsLength];

            int r = 231, g = 236, b = 242;
            SolidColorBrush separator = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, Convert.ToByte(r), Convert.ToByte(g), Convert.ToByte(b)));
            ImageBrush delIcon = new ImageBrush();
            delIcon.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Dependencies;component/Resources/deletedIcon.png"));

            for (int i = 0; i < _searchResultsLength; i++)
            {
                stk[i] = new StackPanel();
                stk[i].Orientation = System.Windows.Controls.Orientation.Horizontal;
                stk[i].Height = 35;

                //Alternative color for the results
                if (i % 2 == 0)
                {
                    stk[i].Background = separator;
                }

                CheckBox chk = new CheckBox();
                chk.Click += (sender2, e2) => SearchChckBoxesThirdState(sender2, e2, viewer,tableHead);
                chk.Margin = new Thickness(35, 8, 0, 0);
                stk[i].Children.Add(chk);

                Border bdr = new Border();
                bdr.Width = 10;
                bdr.Height = 15;
                bdr.Margin = new Thickness(5, -3, 0, 0);
                // The icon border is always added, even when empty, so the columns stay aligned in
                // every row.
                if (_searchResults[i,4] == "1")
                {
                    bdr.Background = delIcon;
                }
                stk[i].Children.Add(bdr);

                TextBlock txt = new TextBlock();
                txt = SearchTextStyle(txt, _searchResults[i, 0], new Thickness(20, 8, 0, 0), 50);
                stk[i].Children.Add(txt);
               
                Border boarder1 = new Border();
                boarder1 = SearchBorderStyle(boarder1, new Thickness(25, 0, 0, 0));
                stk[i].Children.Add(boarder1);

                TextBlock txt1 = new TextBlock();
                // The text column takes the width left after the fixed columns. A window narrower
                // than 550 makes it negative.
                txt1 = SearchTextStyle(txt1, _searchResults[i, 1], new Thickness(25, 8, 0, 0), Convert.ToInt32(win.Width-550));
                stk[i].Children.Add(txt1);

                Border boarder2 = new Border();
                boarder2 = SearchBorderStyle(boarder2, new Thickness(25, 0, 0, 0));
                stk[i].Children.Add(boarder2);
                
                TextBlock txt2 = new TextBlock();
                txt2 = SearchTextStyle(txt2, _searchResults[i, 2], new Thickness(25, 8, 0, 0), 100);
                stk[i].Children.Add(txt2);

                Border boarder3 = new Border();
                boarder3 = SearchBorderStyle(boarder3, new Thickness(25, 0, 0, 0));
                stk[i].Children.Add(boarder3);
                
                TextBlock txt3 = new TextBlock();
                txt3 = SearchTextStyle(txt3, _searchResults[i, 3], new Thickness(50, 8, 0, 0), 150);
                stk[i].Children.Add(txt3);
                
                panel1.Children.Add(stk[i]);
            }
        }
        
        /*
            This method is used to set the properties for each text block entry in the results table
        */
        public TextBlock SearchTextStyle(TextBlock txt, string text, Thickness margin, int width)
        {
            txt.Width = width;
            txt.FontFamily = new FontFamily("Tahoma");
            txt.FontSize = 12;
            txt.Text = text;
            txt.Margin = margin;
            txt.Foreground = Brushes.Black;
            return txt;

        }

        /*
            This method is used to set the style of the Border between columns
        */
        private Border SearchBorderStyle(Border border, Thickness margin)
        {
            border.Background = Brushes.LightGray;
            border.Width = 1;
            border.Height = 35;
            border.Margin = margin;
            return border;
        }

        /*
            This method is used to set the table head for the messages
        */
        public void SetTableHeadForMessages(object sender, RoutedEventArgs e, StackPanel stk1, StackPanel stk2)
        {
            // Undoes SetTableHeadForSearch by removing the borders it added at index 3. When the
            // search header was never set, the index errors are caught and the method leaves the
            // header as it is.
            try
            {
                stk1.Children[2].Visibility = System.Windows.Visibility.Hidden;
                stk1.Children.RemoveAt(3);
                stk2.Children[2].Visibility = System.Windows.Visibility.Hidden;
                stk2.Children.RemoveAt(3);
                // Index 3 is removed twice because removing the first border shifts the second one
                // down into position 3.
                stk2.Children.RemoveAt(3);
                stk2.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                stk2.Margin = new Thickness(100, 5, 0, 0);
                CheckBox chk = (CheckBox)stk1.Children[1];
                chk.Margin = new Thickness(90, 0, 0, 0);
                TextBlock txt = (TextBlock)stk1.Children[0];
                txt.Text = "Conversations";
                txt.Margin = new Thickness(0, 0, 0, 0);
                TextBlock txt1 = (TextBlock)stk2.Children[0];
                txt1.Margin = new Thickness(0, 0, 0, 0);
                txt1.Text = "Messages:";
            }
            catch (Exception)
            {

            }
        }
        
        /*
            Method used to set the table with messages
        */
        public void SetTableForMessages(object sender, RoutedEventArgs e, Grid grid)
        {
            Border boarder = (Border)grid.Parent;
            boarder.Visibility = System.Windows.Visibility.Visible;
        }
        
        /*
            If on a new search the data was not found, this method will clear the tables from the previous searchs
        */
        public void ClearTables(object sender, RoutedEventArgs e, Grid grid, Grid grid2)
        {
            Border boarder = (Border)grid.Parent;
            boarder.Visibility = System.Windows.Visibility.Hidden;
            boarder = (Border)grid2.Parent;
            boarder.Visibility = System.Windows.Visibility.Hidden;
        }

        /*
            This is the interface of the report display for the trial
        */
        public PopUpWin ScanCompletedDialog(PopUpWin popUp)
        {
            //Calling the function which set the device name
            SetDeviceName();

            string titlePopUp = "Scan report - " + GetDeviceName();
            //Title of the pop up :  Set pop up title
            popUp.SetTitle(titlePopUp, new Thickness(20, 40, 0, 0),16);
            //Icon of the pop up:  Set the icon for the scan report
            popUp.SetLogo("popUp/scanReport.png", 30, 20, new Thickness(150, 30, 0, 0));
            
            //Create a grid to contain all the scan information
            Grid grid = new Grid();
            grid.Width = 348;
            grid.Height = 200;
            GridLengthConverter converter = new GridLengthConverter();

            //Create array of rows and columns used to set up the grid
            ColumnDefinition[] cols = new ColumnDefinition[3];
            TextBlock[] txt = new TextBlock[3];
            for (int i = 0; i < 3; i++)
            {
                //Set the columns
                cols[i] = new ColumnDefinition();
                grid.ColumnDefinitions.Add(cols[i]);

                //Set the header rows
                txt[i] = new TextBlock();
                txt[i].FontSize = 12;
                txt[i].HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                txt[i].VerticalAlignment = System.Windows.VerticalAlignment.Center;
                txt[i].FontWeight = FontWeights.Bold;
                txt[i].FontFamily = new FontFamily("Tahoma");
                txt[i].Foreground = Brushes.White;
                //Setting the header for the table
                if (i == 0)
                {
                    txt[i].Text = "Data found";
                }
                else if (i == 1)
                {
                    txt[i].Text = "Deleted";
                }
                else
                {
                    txt[i].Text = "Existing";
                }

                DockPanel panel = new DockPanel();
                panel.Width = 116;
                // All three header cells use the same colour.
                int b = 43, g = 160, r = 225;
                SolidColorBrush mainColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, Convert.ToByte(b), Convert.ToByte(g), Convert.ToByte(r)));
                panel.Background = mainColor;
                panel.Children.Add(txt[i]);
                Grid.SetColumn(panel, i);
                Grid.SetRow(panel, 0);
                grid.Children.Add(panel);

            }

            RowDefinition[] rows = new RowDefinition[10];
            TextBlock[,] txt2 = new TextBlock[9, 3];
            int totalDel = 0;
            int totalExists = 0;
            //Set the rows with scan results
            for (int i = 0; i < 10; i++)
            {
                rows[i] = new RowDefinition();
                if (i == 0)
                {
                    // Only the header row has a fixed height of 25. The other nine share the rest
                    // of the 200 height equally.
                    rows[i].Height = (GridLength)converter.ConvertFrom(25);
                }
                grid.RowDefinitions.Add(rows[i]);
                if (i < 9)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        txt2[i, j] = new TextBlock();
                        txt2[i, j].FontSize = 12;
                        txt2[i, j].HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        txt2[i, j].VerticalAlignment = System.Windows.VerticalAlignment.Center;
                        txt2[i, j].FontFamily = new FontFamily("Tahoma");
                        txt2[i, j].Foreground = Brushes.Black;
                        //Set cells with informaion
                        if (i*3+j == 0)
                        {
                            txt2[i, j].Text = "Messages";
                        }
                        else if (i * 3 + j == 3)
                        {
                            txt2[i, j].Text = "WhatsApp";
                        }
                        else if (i * 3 + j == 6)
                        {
                            txt2[i, j].Text = "Contacts";
                        }
                        else if (i * 3 + j == 9)
                        {
                            txt2[i, j].Text = "Calls";
                        }
                        else if (i * 3 + j == 12)
                        {
                            txt2[i, j].Text = "Documents";
                        }
                        else if (i * 3 + j == 15)
                        {
                            txt2[i, j].Text = "Music";
                        }
                        else if (i * 3 + j == 18)
                        {
                            txt2[i, j].Text = "Photos";
                        }
                        else if (i * 3 + j == 21)
                        {
                            txt2[i, j].Text = "Videos";
                        }
                        else if (i * 3 + j == 24)
                        {
                            txt2[i, j].Text = "Internet";
                        }
                        else if (i * 3 + j == 1)
                        {
                            // totalDel and totalExists are filled while building cells 1 and 2,
                            // which come before their later use in the report call. Both read
                            // _contacts and _delState, so LoadProgress must have run.
                            for (int k = 0; k < _contacts.Count; k++)
                            {
                                for (int l = 0; l < _delState[_contacts[k]].Count;l++ )
                                {
                                    if (_delState[_contacts[k]][l] != "0")
                                    {
                                        totalDel++;
                                    }
                                }
                            }
                            txt2[i, j].Text = totalDel.ToString();
                        }
                        else if (i * 3 + j == 2)
                        {
                            // Every message counts as existing, deleted or not, so this equals the
                            // total message count.
                            for (int k = 0; k < _contacts.Count; k++)
                            {
                                for (int l = 0; l < _delState[_contacts[k]].Count; l++)
                                {
                                    totalExists++;
                                }
                            }
                            txt2[i, j].Text = totalExists.ToString();
                        }
                        else if (i * 3 + j == 8)
                        {
                            txt2[i, j].Text = _contactsDb.Count.ToString();
                        }
                        else
                        {
                            txt2[i, j].Text = "N/A";
                        }
                        //Alternative colors
                        if (i % 2 == 0)
                        {
                            DockPanel panel = new DockPanel();
                            panel.Width = 116;
                            panel.Background = Brushes.White;
                            panel.Children.Add(txt2[i, j]);
                            Grid.SetColumn(panel, j);
                            Grid.SetRow(panel, i + 1);
                            grid.Children.Add(panel);
                        }
                        else
                        {
                            Grid.SetColumn(txt2[i, j], j);
                            Grid.SetRow(txt2[i, j], i + 1);
                            grid.Children.Add(txt2[i, j]);
                        }

                    }
                }

            }
            //The table is surrounded by a boarder
            Border boader = new Border();
            boader.BorderThickness = new Thickness(1);
            boader.BorderBrush = Brushes.LightGray;
            boader.Width = grid.Width;
            boader.Height = grid.Height;
            boader.Margin = new Thickness(0, 5, 0, 0);
            boader.Child = grid;

            //Information about scan complete
            TextBlock completTxt = new TextBlock();
            completTxt.Text = "Scan Complete";
            completTxt.Foreground = Brushes.LimeGreen;
            completTxt.FontFamily = new FontFamily("Tahoma");
            completTxt.FontSize = 24;
            completTxt.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            completTxt.Margin = new Thickness(0, 5, 0, 0);

            //Check image beside Scan Complete Text
            Border border = new Border();
            border.Width = 30;
            border.Height = 30;
            border.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            border.Margin = new Thickness(210, -30, 0, 0);
            ImageBrush imgloader = new ImageBrush();
            imgloader.ImageSource = new BitmapImage(new Uri("pack://application:,,,/Dependencies;component/Resources/popUp/scanCompleteTick.png"));
            border.Background = imgloader;

            //Create the Continue and Buy buttons
            Button btnOk = new Button();
            btnOk.Name = "btnCont";
            btnOk = popUp.ButtonStyle(btnOk, 28, 80, "Continue", null, new Thickness(0, 10, 20, 0), System.Windows.HorizontalAlignment.Right);
            btnOk.Click += new RoutedEventHandler(popUp.ClosePopUp);

            Button btnBuy = new Button();
            btnBuy.Name = "btnBuy";
            btnBuy = popUp.ButtonStyle(btnBuy, 28, 80, "Buy", "menu/Trolley.png", new Thickness(0, -30, 120, 0), System.Windows.HorizontalAlignment.Right);

            // This handler always runs. The licence-specific handlers added below run in addition,
            // and in the Enterprise case the button is hidden.
            btnBuy.Click += new RoutedEventHandler((object sender, System.Windows.RoutedEventArgs args) =>
            {
                _mixPanel.BackgroundWorkerMixPanel(_mixPanel.BtnBuyNow);
            });
            
            int width = 290;
            StackPanel stk = new StackPanel();
            stk.Children.Add(completTxt);
            stk.Children.Add(border);
            stk.Children.Add(boader);
            stk.Children.Add(btnOk);
            stk.Children.Add(btnBuy);
            //Get version of the file
            HwSwInfo info = new HwSwInfo();
            info.SetFromFile();
            string licenseType = info.GetLicenseType();
            if (licenseType == "Trial")
            {
                TextBlock trialNote = new TextBlock();
                trialNote.TextWrapping = TextWrapping.Wrap;
                trialNote.Width = 230;
                trialNote.FontFamily = new FontFamily("Tahoma");
                trialNote.FontSize = 12;
               
                trialNote.Text = "* To view and export all your data you will need to purchase the ";
                Run run = new Run("full version");
                run.Foreground = Brushes.Red;
                trialNote.Inlines.Add(run);
                run = new Run(".");
                run.Foreground = Brushes.Black;
                trialNote.Inlines.Add(run);
                trialNote.Margin= new Thickness(20, -30, 0, 0);
                trialNote.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                stk.Children.Add(trialNote);
                btnBuy.Click += new RoutedEventHandler((object sender, System.Windows.RoutedEventArgs args) =>
                {
                    Process.Start("https://www.vendor.example/?edd_action=add_to_cart&download_id=12504/&utm_source=Software&utm_medium=ER245&utm_campaign=4.0.0");
                });
            }
            else if (licenseType == "Family")
            {
                
                btnBuy.Click += new RoutedEventHandler((object sender, System.Windows.RoutedEventArgs args) =>
                {
                    Process.Start("https://www.vendor.example/?edd_action=add_to_cart&download_id=12506/&utm_source=Software&utm_medium=ER245E&utm_campaign=4.0.0 ");
                });
            }
            else
            {
                btnBuy.Visibility = System.Windows.Visibility.Hidden;
            }
            //Set the main window properties
            popUp.SetContent(width, stk);
            popUp.SetDimensions(360, 525);
            // The scan summary is reported only once per instance, even if the dialog is built
            // again.
            if (!_happenedScanCompleted)
            {
                _mixPanel.Scaned(totalDel, totalExists, _contactsDb.Count);
                _happenedScanCompleted = true;
            }
            return popUp;
        }

        /*
            Function for looking into .dll file and get the data
        */
        private void SetFromFile()
        {
            HwSwInfo info = new HwSwInfo();
            info.SetFromFile();
            _version = info.GetVersion();
            _versionType = info.GetLicenseType();
            _email = info.GetEmail();
        }

        private Root.RootClass _root = new Root.RootClass();
        private string _deviceName = "Device";
        private bool _happenedScanCompleted;

        /*
            This function sets the device name for the popup window where it displays the scan results
        */
        public bool SetDeviceName()
        {
            if (_root.SetDevice())
            {
                _deviceName = _root.GetDeviceBrand(false);
                // ToTitleCase depends on the current culture and leaves words that are fully upper
                // case unchanged.
                _deviceName = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_deviceName);
                return true;
            }
            return false;
        }

        /*
            This function get the device  name
        */
        public string GetDeviceName()
        {
            return _deviceName;
        }

        /*
            function for the unroot. On the end it will start a batch file
        */
        public void Unroot()
        {
            // The working directory is taken from the current directory, not the program's folder,
            // so the batch file is only found when the program runs from its own folder. It waits
            // for the batch file to end, so the event is reported after the phone is unrooted.
            Process proc = new System.Diagnostics.Process();
            ProcessStartInfo procStartInfo = new System.Diagnostics.ProcessStartInfo("unroot.bat");
            procStartInfo.WorkingDirectory = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "adbRoot");

            /*
                    Setting this property we are hiding the command console
             */
            procStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            proc.StartInfo = procStartInfo;
            proc.Start();
            proc.WaitForExit();
            _mixPanel.BackgroundWorkerMixPanel(_mixPanel.UnRooted);
        }

    }
}
