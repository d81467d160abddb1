/*
 * Drives the activation dialog: it shows the state of any stored license, checks keys as they are
 * typed and reports button clicks to the analytics handler. Key checks and license queries go
 * through the Activate instance, which also hides FreeButton on this window when activation
 * succeeds. Visual updates are queued through the Dispatcher. License and EngineScreen sleep on
 * the calling thread before they queue their work.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Account
{
  public partial class ActivationWindow : Window
  {
    #region DataMeberaAndProperties

    private readonly Activate _activate = new Activate();
    private readonly Dependencies.MixPanelHandler _mixpanel = new Dependencies.MixPanelHandler();

    #endregion

    #region Constructor

    public ActivationWindow()
    {
      InitializeComponent();
    }

    #endregion

    #region Functions

    public delegate Window Dlg();

    public void License()
    {
      // Blocks the calling thread for 2.1 seconds before the UI update is queued.
      Thread.Sleep(2100);
      Dispatcher.BeginInvoke((Action)(() =>
      {
        var hwSwInfo = new Dependencies.HwSwInfo();
        hwSwInfo.SetFromFile();

        // Tests run in order and each one queries the server again. If the first query fails, the
        // file is reset to Trial and the expired-license texts are shown. Otherwise, a valid
        // Family license offers to continue, and a valid Enterprise license hides key entry and
        // enables Next.
        if (hwSwInfo.GetLicenseType() != "Trial" && !_activate.CheckLicense(true, false))
        {
          InstructionText1.Visibility = Visibility.Hidden;
          InstructionText3.Visibility = Visibility.Visible;
          InstructionText4.Visibility = Visibility.Visible;
        }
        else if (hwSwInfo.GetLicenseType() == "Family" && _activate.CheckLicense(true, false))
        {
          InstructionText1.Visibility = Visibility.Hidden;
          InstructionText2.Visibility = Visibility.Visible;
          FreeButton.Width = 150;
          FreeBtnTxt.Text = "Continue with Family";
          FreeButton.Margin = new Thickness(0, -30, 255, 0);
        }
        else if (hwSwInfo.GetLicenseType() == "Enterprise" && _activate.CheckLicense(false, false))
        {
          InstructionText1.Visibility = Visibility.Hidden;
          InstructionText5.Visibility = Visibility.Visible;
          EnterCodeBlock.Visibility = Visibility.Hidden;
          FreeButton.Visibility = Visibility.Hidden;
          NextButton.IsEnabled = true;
          NextButton.Opacity = 1;
        }
      }));
    }

    #endregion

    #region Events

    private void Window_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
      DragMove();
    }

    private void Close_OnMouseEnter(object sender, MouseEventArgs e)
    {
      CloseButton.Opacity = 1;
    }

    private void Close_OnMouseLeave(object sender, MouseEventArgs e)
    {
      CloseButton.Opacity = 0.75;
    }

    private void Close_OnClick(object sender, RoutedEventArgs e)
    {
      Close();
      _mixpanel.BackgroundWorkerMixPanel(_mixpanel.BtnClose);
    }

    private void ActivationCodeTextBox_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      // The text is cleared only while it is the placeholder, so a click into a key already being
      // typed does not wipe it.
      if (ActivationCodeTextBox.Text == "Activation code")
      {
        ActivationCodeTextBox.Text = "";
        const byte red = 103;
        const byte green = 107;
        const byte blue = 118;
        var solidBrush = new SolidColorBrush(Color.FromArgb(255, red, green, blue));
        ActivationCodeTextBox.Foreground = solidBrush;
      }
    }

    private void ActivationCodeTextBox_OnLostFocus(object sender, RoutedEventArgs e)
    {
      // Resets to the placeholder unconditionally, even over a typed key. This fires TextChanged,
      // and the 15-character placeholder fails CheckInputKey's length test, so the mark becomes x
      // and Next is disabled.
      ActivationCodeTextBox.Text = "Activation code";
      const byte red = 178;
      const byte green = 184;
      const byte blue = 200;
      var solidBrush = new SolidColorBrush(Color.FromArgb(255, red, green, blue));
      ActivationCodeTextBox.Foreground = solidBrush;
    }

    private void ActivationCodeTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
    {
      // CheckInputKey runs synchronously on every text change; for a 32-character key of digits
      // and lowercase letters, it makes network requests and rewrites the license file before
      // returning. Only the result display is queued.
      if (_activate.CheckInputKey(ActivationCodeTextBox.Text, this))
      {
        Dispatcher.BeginInvoke((Action)(() =>
        {
          // Code point 10004 is U+2714, a check mark.
          ValidationTextBlock.Text = (char.ConvertFromUtf32(10004));
          const byte red = 108;
          const byte green = 219;
          const byte blue = 91;
          var solidBrush = new SolidColorBrush(Color.FromArgb(255, red, green, blue));
          ValidationTextBlock.Foreground = solidBrush;
          NextButton.IsEnabled = true;
          NextButton.Opacity = 1;
        }));
      }
      else
      {
        Dispatcher.BeginInvoke((Action)(() =>
        {
          ValidationTextBlock.Text = "x";
          const byte red = 254;
          const byte green = 0;
          const byte blue = 0;
          var solidBrush = new SolidColorBrush(Color.FromArgb(255, red, green, blue));
          ValidationTextBlock.Foreground = solidBrush;
          NextButton.IsEnabled = false;
          NextButton.Opacity = 0.5;
        }));
      }
    }

    private void Button_OnClick(object sender, RoutedEventArgs e)
    {
      var nextNameButton = (Button)sender;
      // Buttons are told apart by their XAML Name; any button other than FreeButton and BuyButton
      // is reported as an activation click.
      if (nextNameButton.Name == "FreeButton")
      {
        _mixpanel.BackgroundWorkerMixPanel(_mixpanel.BtnTrial);
      }
      else if (nextNameButton.Name == "BuyButton")
      {
        var hwSwInfo = new Dependencies.HwSwInfo();
        hwSwInfo.SetFromFile();
        var licenseType = hwSwInfo.GetLicenseType();
        // The purchase page depends on the stored type: Trial and Family open different pages,
        // while any other type opens none but is still reported.
        if (licenseType == "Trial")
        {
          Process.Start(
            "https://www.licensing.example/?edd_action=add_to_cart&download_id=12504/&utm_source=Software&utm_medium=ER245&utm_campaign=4.0.0");
        }
        else if (licenseType == "Family")
        {
          Process.Start(
            "https://www.licensing.example/?edd_action=add_to_cart&download_id=12506/&utm_source=Software&utm_medium=ER245E&utm_campaign=4.0.0 ");
        }

        _mixpanel.BackgroundWorkerMixPanel(_mixpanel.BtnBuyNow);
      }
      else
      {
        _mixpanel.BackgroundWorkerMixPanel(_mixpanel.BtnActivate);
      }
    }

    public void EngineScreen(Window win)
    {
      // Waits 200 ms on the calling thread, then hides this window and shows win modally;
      // ShowDialog keeps the dispatched callback running until win closes.
      Thread.Sleep(200);
      Dispatcher.BeginInvoke((Action)(() =>
      {
        Visibility = Visibility.Hidden;
        win.ShowDialog();
      }));
    }

    #endregion
  }
}
