using System;
using System.IO;

namespace Dependencies
{
    /// <summary>
    /// Reads HwSw.txt, the file that the splash screen writes and the activation rewrites.
    /// Lines: 0 header comment, 1 product type, 2 version, 3 licence type, 4 licence key,
    /// 5 e-mail, 6 installed date.
    /// </summary>
    public class HwSwInfo
    {
        private string[] _lines = new string[0];

        public void SetFromFile()
        {
            var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ER245", "HwSw.txt");
            _lines = File.ReadAllLines(path);
        }

        public string GetVersion()
        {
            return GetLine(2);
        }

        public string GetLicenseType()
        {
            return GetLine(3);
        }

        public string GetLicenseKey()
        {
            return GetLine(4);
        }

        public string GetEmail()
        {
            return GetLine(5);
        }

        // A line the file does not hold is reported as empty.
        private string GetLine(int index)
        {
            return index < _lines.Length ? _lines[index] : "";
        }
    }
}
