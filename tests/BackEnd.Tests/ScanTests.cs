/*
 * Builds a fresh phone folder per test and points the ADB_STUB_PHONE environment variable at it.
 * It then checks what ScanClass and RootClass read through adb. MakePhone writes build.prop
 * properties, an SMS database with two live addresses and one message expected to be recovered,
 * and a small contacts database. ScanPhone makes the ScanClass calls in the order they depend on
 * each other. The last test points the variable at a folder that does not exist and expects
 * nothing to be pulled or set.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Root;
using Scan;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Runs the scan through stubs/adb (copied to adbRoot) against a phone folder made here.
    /// </summary>
    public class ScanTests
    {
        private static string MakePhone()
        {
            var phone = SmsDatabase.NewFolder();
            var sms = Path.Combine(phone, "data/data/com.android.providers.telephony/databases");
            var contacts = Path.Combine(phone, "data/data/com.android.providers.contacts/databases");
            Directory.CreateDirectory(sms);
            Directory.CreateDirectory(contacts);
            Directory.CreateDirectory(Path.Combine(phone, "system"));
            // These lines answer getprop: the brand samsung for SetDevice and GetProduct, and
            // release 4.0.4, which GetVersions reads as Android40.
            File.WriteAllText(Path.Combine(phone, "system", "build.prop"),
                "ro.product.brand=samsung\nro.product.model=GT-I9100\nro.build.version.release=4.0.4\n");

            // The expected recovered message shares an address with a live one, so that address
            // gets delState "0" and then "1".
            SmsDatabase.Create(Path.Combine(sms, "mmssms.db"),
                new[]
                {
                    new[] { "+15551234567", "Are we still on for lunch tomorrow at the usual place near the station, or should we move it?", "1" },
                    new[] { "5556", "Call me back when you get this.", "2" }
                },
                new[] { new[] { "+15551234567", "Delete this after reading: the spare key is under the blue flower pot by the back door.", "2" } });

            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(contacts, "contacts2.db")))
            {
                connection.Open();
                // Only the tables and columns that SetContactsDb joins on are created. The number
                // is stored with punctuation and no country code, so naming depends on SameNumber
                // matching 5551234567 to the end of 15551234567.
                new SQLiteCommand("CREATE TABLE raw_contacts (_id INTEGER PRIMARY KEY, display_name TEXT);" +
                    "CREATE TABLE mimetypes (_id INTEGER PRIMARY KEY, mimetype TEXT);" +
                    "CREATE TABLE data (_id INTEGER PRIMARY KEY, raw_contact_id INTEGER, mimetype_id INTEGER, data1 TEXT);" +
                    "INSERT INTO raw_contacts VALUES (1, 'Anna Smith');" +
                    "INSERT INTO mimetypes VALUES (1, 'vnd.android.cursor.item/phone_v2'), (2, 'vnd.android.cursor.item/email_v2');" +
                    "INSERT INTO data VALUES (1, 1, 1, '(555) 123-4567'), (2, 1, 2, 'anna@mail.example');", connection).ExecuteNonQuery();
            }
            return phone;
        }

        private static ScanClass ScanPhone()
        {
            // The variable is process-wide, so each scan reads the folder made just before it.
            Environment.SetEnvironmentVariable("ADB_STUB_PHONE", MakePhone());
            var scan = new ScanClass();
            Assert.True(scan.pullSmsWaCont());
            scan.SetSms();
            scan.SetContacts();
            scan.SetContactsDb();
            return scan;
        }

        [Fact]
        public void Scan_FilesLiveAndRecoveredMessagesUnderTheirContact()
        {
            var scan = ScanPhone();

            const string anna = "+15551234567";
            // The live row comes first and the recovered one after it, as SetSms files them.
            Assert.Equal(new[] { "0", "1" }, scan.GetDelState()[anna]);
            Assert.Equal(new[] { "1", "2" }, scan.GetState()[anna]);
            Assert.Equal("Delete this after reading: the spare key is under the blue flower pot by the back door.", scan.GetMessage()[anna][1]);
            Assert.Equal(DateTimeOffset.FromUnixTimeMilliseconds(SmsDatabase.Date).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss"), scan.GetDate()[anna][1]);
            Assert.Equal("Anna Smith", scan.GetContactsDb()[anna]);
            Assert.Equal(new[] { "Anna Smith" }, scan.GetContactsForDelMsg());
            // Row 0 is the first raw contact, and its number is kept exactly as stored.
            Assert.Equal("(555) 123-4567", scan.GetDataContacts()[0, 1]);
            Assert.Equal("anna@mail.example", scan.GetDataContacts()[0, 2]);
        }

        [Fact]
        public void Scan_LeavesAnAddressWithNoContactUnnamed()
        {
            var scan = ScanPhone();

            Assert.Equal(new[] { "0" }, scan.GetDelState()["5556"]);
            // An address with no matching contact maps to "" rather than being missing from the
            // dictionary.
            Assert.Equal("", scan.GetContactsDb()["5556"]);
        }

        [Fact]
        public void SetDevice_NamesThePhoneByItsBrand()
        {
            Environment.SetEnvironmentVariable("ADB_STUB_PHONE", MakePhone());
            var root = new RootClass();

            Assert.True(root.SetDevice());
            Assert.Equal("samsung", root.GetDeviceBrand(false));
        }

        [Fact]
        public void NoPhone_NothingIsPulledAndNoDeviceIsSet()
        {
            // A new GUID path under the temp folder that nothing creates, so adb finds no phone
            // data.
            Environment.SetEnvironmentVariable("ADB_STUB_PHONE", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));

            Assert.False(new ScanClass().pullSmsWaCont());
            // SetDevice reads an empty brand here and returns false.
            Assert.False(new RootClass().SetDevice());
        }
    }
}
