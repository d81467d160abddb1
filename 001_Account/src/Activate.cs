/*
 * Validates a typed activation key, activates it against a remote licensing endpoint and records
 * the outcome in a local text file. CheckInputKey filters the key's format and writes the
 * candidate key into the file, because CheckLicense reads its key from there. It then tries the
 * Enterprise edition before Family through ActivateLicense. Server replies are read by splitting
 * the raw text on commas and colons. ReWriteFile and ReWriteFileForTest each replace fixed line
 * positions of AppData\ER245\HwSw.txt and copy the other lines unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;

namespace Account
{
  internal class Activate
  {
    public bool CheckInputKey(string code, ActivationWindow win)
    {
      // Only a key of exactly 32 characters goes on to any further check.
      if (code.Length == 32)
      {
        var num = 0;
        // num counts digits 0-9 (codes 48-57) and lowercase a-z (codes 97-122), so a single
        // uppercase letter or dash leaves num below 32 and the key is rejected with no network
        // call.
        foreach (var i in code)
          if (i > 47 && i < 58 || i > 96 && i < 123) num++;
        if (num == 32)
        {
          var hwSwInfo = new Dependencies.HwSwInfo();
          hwSwInfo.SetFromFile();
          var oldLicenseKey = hwSwInfo.GetLicenseKey();
          // CheckLicense sends the key stored in the file, not a parameter, so the candidate must
          // be written first; the previous key is kept so it can be put back if no edition accepts
          // it.
          ReWriteFileForTest(code);
          // Enterprise is tried first; if its check or activation fails, control falls through to
          // the check that accepts either edition and then activates as Family.
          if (CheckLicense(false, true) && ActivateLicense("Enterprise", code))
          {
            win.FreeButton.Visibility = Visibility.Hidden;
            return true;
          }

          if (CheckLicense(true, true))
          {
            if (ActivateLicense("Family", code))
            {
              win.FreeButton.Visibility = Visibility.Hidden;
              return true;
            }

            // Reached when at least one edition does not report the key as invalid, but Family
            // activation is refused.
            MessageBox.Show("No activation left for this key, because it reched the activation limits");
          }

          // Every failing path past the format test ends here, so a rejected candidate does not
          // stay in the file.
          ReWriteFileForTest(oldLicenseKey);
        }
      }

      return false;
    }

    public bool ActivateLicense(string licenseType, string key)
    {
      if (licenseType == "Enterprise")
      {
        var handler =
          new System.Net.WebClient().DownloadString(
            "http://licensing.example/?edd_action=activate_license&item_name=SmartPhone Recovery Pro for Android – Enterprise (Windows) &license=" +
            key + "&url=http://client.example");

        // The two branches differ only in the requested edition name; success is judged by the
        // text after the first colon of the first comma-separated field, and anything other than
        // false counts.
        var trueFalse = handler.Split(',')[0];
        if (trueFalse.Split(':')[1] != "false")
        {
          // The email is the text after the first colon of the tenth comma-separated field, minus
          // its first character and its last two; a reply with fewer than ten fields throws
          // IndexOutOfRangeException.
          _email = handler.Split(',')[9].Split(':')[1];
          _email = _email.Remove(0, 1);
          _email = _email.Remove(_email.Length - 2, 2);

          ReWriteFile(licenseType, _email);
          return true;
        }
      }
      else
      {
        var handler =
          new System.Net.WebClient().DownloadString(
            "http://licensing.example/?edd_action=activate_license&item_name=SmartPhone Recovery Pro for Android – Family (Windows) &license=" +
            key + "&url=http://client.example");

        var trueFalse = handler.Split(',')[0];
        if (trueFalse.Split(':')[1] != "false")
        {
          _email = handler.Split(',')[9].Split(':')[1];
          _email = _email.Remove(0, 1);
          _email = _email.Remove(_email.Length - 2, 2);

          ReWriteFile(licenseType, _email);
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// checks if the stored license key is still valid
    /// </summary>
    public bool CheckLicense(bool checkBothEditions, bool checkForActivate)
    {
      // The key always comes from the file loaded here. With checkForActivate, only an "invalid"
      // status fails and nothing is written; without it, "invalid" or "inactive" both fail and the
      // file is reset to Trial with an empty email. checkBothEditions makes the result fail only
      // when both the Enterprise and the Family queries fail; any other status returns true.
      var hwSwInfo = new Dependencies.HwSwInfo();
      hwSwInfo.SetFromFile();

      if (checkForActivate)
      {
        var handler =
          new System.Net.WebClient().DownloadString(
            "http://licensing.example/?edd_action=check_license&item_name=SmartPhone Recovery Pro for Android – Enterprise (Windows) &license=" +
            hwSwInfo.GetLicenseKey() + "&url=http://client.example");
        if (checkBothEditions)
        {
          var handlerTwo =
            new System.Net.WebClient().DownloadString(
              "http://licensing.example/?edd_action=check_license&item_name=SmartPhone Recovery Pro for Android – Family (Windows) &license=" +
              hwSwInfo.GetLicenseKey() + "&url=http://client.example");

          var trueFalse = handler.Split(',')[0];
          if (trueFalse.Split(':')[1] == "\"invalid\"")
          {
            var trueFalseTwo = handlerTwo.Split(',')[0];
            if (trueFalseTwo.Split(':')[1] == "\"invalid\"") return false;
          }
        }
        else
        {
          var trueFalse = handler.Split(',')[0];
          if (trueFalse.Split(':')[1] == "\"invalid\"") return false;
        }
      }
      else
      {
        var handler =
          new System.Net.WebClient().DownloadString(
            "http://licensing.example/?edd_action=check_license&item_name=SmartPhone Recovery Pro for Android – Enterprise (Windows) &license=" +
            hwSwInfo.GetLicenseKey() + "&url=http://client.example");
        if (checkBothEditions)
        {
          var handlerTwo =
            new System.Net.WebClient().DownloadString(
              "http://licensing.example/?edd_action=check_license&item_name=SmartPhone Recovery Pro for Android – Family (Windows) &license=" +
              hwSwInfo.GetLicenseKey() + "&url=http://client.example");

          var trueFalse = handler.Split(',')[0];
          var trueFalseTwo = handlerTwo.Split(',')[0];
          // Example: Enterprise "inactive" and Family "valid" leave the second clause false, so
          // nothing is rewritten and true is returned.
          if ((trueFalse.Split(':')[1] == "\"invalid\"" || handler.Split(',')[0].Split(':')[1] == "\"inactive\"") &&
              (trueFalseTwo.Split(':')[1] == "\"invalid\"" || handlerTwo.Split(',')[0].Split(':')[1] == "\"inactive\""))
          {
            ReWriteFile("Trial", "");
            return false;
          }
        }
        else
        {
          var trueFalse = handler.Split(',')[0];
          if (trueFalse.Split(':')[1] == "\"invalid\"" || handler.Split(',')[0].Split(':')[1] == "\"inactive\"")
          {
            ReWriteFile("Trial", "");
            return false;
          }
        }
      }

      return true;
    }

    public void ReWriteFile(string licenseType, string email)
    {
      var val1 = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ER245";
      // Line index 3 holds the license type and index 5 the email. The file is read fully before
      // the StreamWriter truncates it; a file with fewer than six lines gets no email line, since
      // only existing lines are written.
      var lines = System.IO.File.ReadAllLines(val1 + @"\HwSw.txt");

      using (var sw = new System.IO.StreamWriter(val1 + @"\HwSw.txt"))
      {
        for (var i = 0; i < lines.Length; i++)
          if (i == 3)
            sw.WriteLine(licenseType);
          else if (i == 5)
            sw.WriteLine(email);
          else
            sw.WriteLine(lines[i]);
      }
    }

    /// <summary>
    /// Replaces only line index 4, the stored key that CheckLicense sends to the server.
    /// </summary>
    public void ReWriteFileForTest(string licenseKey)
    {
      var val1 = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ER245";
      var lines = System.IO.File.ReadAllLines(val1 + @"\HwSw.txt");

      using (var sw = new System.IO.StreamWriter(val1 + @"\HwSw.txt"))
      {
        for (var i = 0; i < lines.Length; i++)
          if (i == 4)
            sw.WriteLine(licenseKey);
          else
            sw.WriteLine(lines[i]);
      }
    }

    #region DataMemebers&Properties

    /// <summary>
    /// Set only by a successful ActivateLicense, which passes it straight to ReWriteFile.
    /// </summary>
    private string _email = "";

    #endregion
  }
}
