/*
 * Copies the phone's SMS and contacts SQLite databases with adb into ER245\databases under the
 * roaming application data folder. It then files messages under their address in four parallel
 * lists: date, text, type and a deleted flag. Live rows come first, then the rows that
 * MessagesSQLiteRecovery recovers. The tests call pullSmsWaCont, SetSms, SetContacts and
 * SetContactsDb in that order. SetContacts takes a copy of the addresses, which SetContactsDb and
 * GetContactsForDelMsg then walk, so it must follow the latest SetSms. Getters return the live
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using RecoveryAlgorithms.Models;
using RecoveryAlgorithms.Services;
using RecoveryAlgorithms.Utils;
using Root;

namespace Scan
{
    /// <summary>
    /// Pulls the phone's SMS and contacts databases over adb and reads the messages, live and
    /// recovered, filed under their address.
    /// </summary>
    public class ScanClass
    {
        private const string SmsDatabase = "/data/data/com.android.providers.telephony/databases/mmssms.db";
        private const string ContactsDatabase = "/data/data/com.android.providers.contacts/databases/contacts2.db";
        /// <summary>
        /// Stored as the date of a recovered message whose FormattedDate is null, empty or
        /// whitespace.
        /// </summary>
        private const string NoDate = "Date and Time could not be recovered";

        private readonly string _folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ER245", "databases");

        //The key of each dictionary is the address of the contact; the four lists run in parallel
        private Dictionary<string, List<string>> _date = new Dictionary<string, List<string>>();
        private Dictionary<string, List<string>> _message = new Dictionary<string, List<string>>();
        /// <summary>
        /// For a live row, the sms type column as text; for a recovered row, its Type number.
        /// </summary>
        private Dictionary<string, List<string>> _state = new Dictionary<string, List<string>>();
        /// <summary>
        /// "0" marks a live row and "1" a recovered one; GetContactsForDelMsg looks for "1".
        /// </summary>
        private Dictionary<string, List<string>> _delState = new Dictionary<string, List<string>>();

        private List<string> _contacts = new List<string>();
        /// <summary>
        /// Address to contact name, with "" where no stored number matches.
        /// </summary>
        private Dictionary<string, string> _contactsDb = new Dictionary<string, string>();
        /// <summary>
        /// One row per raw contact in first-seen order: column 0 is the name, 1 the first phone
        /// number and 2 the first e-mail. Rows not filled stay null.
        /// </summary>
        private string[,] _dataContacts = new string[1000, 3];

        private string SmsPath
        {
            get { return Path.Combine(_folder, "mmssms.db"); }
        }

        private string ContactsPath
        {
            get { return Path.Combine(_folder, "contacts2.db"); }
        }

        /// <summary>
        /// Pulls mmssms.db and contacts2.db; false when the SMS database did not arrive.
        /// </summary>
        public bool pullSmsWaCont()
        {
            Directory.CreateDirectory(_folder);
            // Old copies go first so that a failed pull cannot leave the previous phone's file for
            // the File.Exists check or for SetSms. Deleting a file that is not there does not
            // throw.
            File.Delete(SmsPath);
            File.Delete(ContactsPath);
            // The local path is quoted for folders with spaces. adb's reply is ignored, and
            // success is judged only by the file that arrives.
            Adb.Run("pull " + SmsDatabase + " \"" + SmsPath + "\"");
            Adb.Run("pull " + ContactsDatabase + " \"" + ContactsPath + "\"");
            // A missing contacts database does not fail the pull; SetContactsDb then names no
            // address.
            return File.Exists(SmsPath);
        }

        /// <summary>
        /// Files the live messages, then the recovered ones.
        /// </summary>
        public void SetSms()
        {
            // All four are cleared together so they stay parallel and a second call replaces the
            // lists instead of appending to them.
            _date.Clear();
            _message.Clear();
            _state.Clear();
            _delState.Clear();

            var recovery = new MessagesSQLiteRecovery();
            using (var connection = new SQLiteConnection(recovery.ConnectionStringForSQLiteConnection(SmsPath)))
            {
                connection.Open();
                // ORDER BY date files each address's live messages oldest first; recovered
                // messages are appended after them.
                using (var command = new SQLiteCommand("SELECT address, date, type, body FROM sms ORDER BY date", connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Live rows get delState "0" and keep the raw type column, such as 1 or 2
                        // in the tests, as their state.
                        AddMessage(Convert.ToString(reader["address"]), DateUtils.LongToString(Convert.ToDouble(reader["date"])),
                            Convert.ToString(reader["body"]), Convert.ToString(reader["type"]), "0");
                    }
                }
            }

            // Product and release are read from the phone again so that recovery keeps only the
            // patterns that fit. If no version fits, TablePatterns ends up empty, as a recovery
            // test shows.
            recovery.DoRecovery(SmsPath, GetProduct(), GetVersions());
            foreach (var message in recovery.RecoveredFiltered)
            {
                var date = string.IsNullOrWhiteSpace(message.FormattedDate) ? NoDate : message.FormattedDate;
                // A recovered row with no address is filed under "", so all four dictionaries keep
                // the same keys.
                AddMessage(message.Address ?? "", date, message.Text, message.Type.ToString(), "1");
            }
        }

        private void AddMessage(string address, string date, string text, string state, string delState)
        {
            // Checking one dictionary is enough because AddMessage is the only code that adds
            // keys, and it always adds them to all four.
            if (!_message.ContainsKey(address))
            {
                _date[address] = new List<string>();
                _message[address] = new List<string>();
                _state[address] = new List<string>();
                _delState[address] = new List<string>();
            }
            _date[address].Add(date);
            _message[address].Add(text);
            _state[address].Add(state);
            _delState[address].Add(delState);
        }

        /// <summary>
        /// The first product whose name the phone's brand or model holds; the first product, HTC,
        /// when none does (every pattern of the signatures lists every product).
        /// </summary>
        private static AndroidProducts GetProduct()
        {
            // Gives, for example, "samsung" and "gt-i9100" in lower case. A product matches when
            // its lowered enum name is a substring. With no match, FirstOrDefault yields the
            // enum's zero value.
            var phone = (Adb.Run("shell getprop ro.product.brand") + " " + Adb.Run("shell getprop ro.product.model")).ToLower();
            return Enum.GetValues(typeof(AndroidProducts)).Cast<AndroidProducts>()
                .FirstOrDefault(p => phone.Contains(p.ToString().ToLower()));
        }

        /// <summary>
        /// The release, such as 4.0.4, read as Android40; none when no version fits.
        /// </summary>
        private static AndroidVersions[] GetVersions()
        {
            // For example, "4.0.4" splits into 4, 0 and 4 and tries Android40. An empty reply
            // splits into one empty part and yields an empty array.
            var release = Adb.Run("shell getprop ro.build.version.release").Trim().Split('.');
            AndroidVersions version;
            if (release.Length > 1 && Enum.TryParse("Android" + release[0] + release[1], out version))
            {
                return new[] { version };
            }
            return new AndroidVersions[0];
        }

        public Dictionary<string, List<string>> GetDate()
        {
            return _date;
        }

        public Dictionary<string, List<string>> GetMessage()
        {
            return _message;
        }

        public Dictionary<string, List<string>> GetState()
        {
            return _state;
        }

        public Dictionary<string, List<string>> GetDelState()
        {
            return _delState;
        }

        /// <summary>
        /// The addresses that have messages.
        /// </summary>
        public void SetContacts()
        {
            // A copy of the keys as they are now; addresses that a later SetSms adds are absent
            // until this runs again.
            _contacts = _message.Keys.ToList();
        }

        public List<string> GetContacts()
        {
            return _contacts;
        }

        /// <summary>
        /// Reads the phone's contacts (name, number, e-mail) and names each address, "" where no
        /// contact has its number.
        /// </summary>
        public void SetContactsDb()
        {
            _contactsDb = new Dictionary<string, string>();
            // Reset on each call so that a rescan keeps no rows from the previous phone.
            _dataContacts = new string[1000, 3];
            var numbers = new List<string[]>();

            if (File.Exists(ContactsPath))
            {
                // Raw contact id to its row in _dataContacts, handed out 0, 1, 2 and so on in
                // first-seen order.
                var rows = new Dictionary<long, int>();
                using (var connection = new SQLiteConnection("Data Source=" + ContactsPath + ";Read Only=True"))
                {
                    connection.Open();
                    // One row per phone or e-mail data entry, ordered by contact id so that a
                    // contact's entries arrive together.
                    using (var command = new SQLiteCommand("SELECT raw_contacts._id, raw_contacts.display_name, mimetypes.mimetype, data.data1 FROM data " +
                        "JOIN mimetypes ON data.mimetype_id = mimetypes._id JOIN raw_contacts ON data.raw_contact_id = raw_contacts._id " +
                        "WHERE mimetypes.mimetype IN (@phone, @email) ORDER BY raw_contacts._id", connection))
                    {
                        command.Parameters.AddWithValue("@phone", "vnd.android.cursor.item/phone_v2");
                        command.Parameters.AddWithValue("@email", "vnd.android.cursor.item/email_v2");
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var id = reader.GetInt64(0);
                                if (!rows.ContainsKey(id))
                                {
                                    // Once every row of the table is taken, all entries of further
                                    // contacts are skipped, their numbers included, so those
                                    // contacts name no address.
                                    if (rows.Count == _dataContacts.GetLength(0))
                                    {
                                        continue;
                                    }
                                    rows[id] = rows.Count;
                                }
                                var row = rows[id];
                                var name = Convert.ToString(reader["display_name"]);
                                var value = Convert.ToString(reader["data1"]);
                                _dataContacts[row, 0] = name;
                                // Only the two bound mimetypes can appear, so an entry that does
                                // not end in phone_v2 is an e-mail.
                                if (reader.GetString(2).EndsWith("phone_v2"))
                                {
                                    // ?? keeps the first number for the table, but every number
                                    // goes into numbers for matching.
                                    _dataContacts[row, 1] = _dataContacts[row, 1] ?? value;
                                    numbers.Add(new[] { value, name });
                                }
                                else
                                {
                                    _dataContacts[row, 2] = _dataContacts[row, 2] ?? value;
                                }
                            }
                        }
                    }
                }
            }

            foreach (var address in _contacts)
            {
                // The first matching number in query order wins, so when two contacts share a
                // number, the one with the lower raw id names the address.
                var contact = numbers.FirstOrDefault(n => SameNumber(n[0], address));
                _contactsDb[address] = contact == null ? "" : contact[1];
            }
        }

        /// <summary>
        /// Compares the digits; a number of 7 digits or more also matches with a country code before it.
        /// </summary>
        private static bool SameNumber(string number, string address)
        {
            var a = new string(number.Where(char.IsDigit).ToArray());
            var b = new string(address.Where(char.IsDigit).ToArray());
            if (a.Length == 0 || b.Length == 0)
            {
                return false;
            }
            // For example, "(555) 123-4567" and "+15551234567" give 5551234567 and 15551234567.
            // The shorter has 10 digits, and the longer ends with it, so they match. Against
            // 15556, the address 5556 fails because it has fewer than 7 digits.
            return a == b || Math.Min(a.Length, b.Length) >= 7 && (a.EndsWith(b) || b.EndsWith(a));
        }

        public Dictionary<string, string> GetContactsDb()
        {
            return _contactsDb;
        }

        public string[,] GetDataContacts()
        {
            return _dataContacts;
        }

        /// <summary>
        /// The contacts with a recovered message, written as their row shows them: the name, or
        /// the address where there is none.
        /// </summary>
        public List<string> GetContactsForDelMsg()
        {
            // An address with no entry in _contactsDb, as before SetContactsDb runs, is shown as
            // the address itself.
            return _contacts.Where(c => _delState[c].Contains("1"))
                .Select(c => _contactsDb.ContainsKey(c) && _contactsDb[c] != "" ? _contactsDb[c] : c)
                .ToList();
        }
    }
}
