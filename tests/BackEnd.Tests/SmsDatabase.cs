/*
 * Builds a throwaway SQLite SMS database for tests. NewFolder makes a unique temp directory;
 * Create writes an sms table, inserts the to-be-deleted messages first and the live ones after,
 * then deletes those first rows so their bytes stay behind in the file.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace BackEnd.Tests
{
    /// <summary>
    /// Makes an Android 4.0 mmssms.db whose deleted rows stay in the file (secure_delete off).
    /// </summary>
    public static class SmsDatabase
    {
        /// <summary>
        /// Milliseconds, like the sms date column; each message adds one minute (60000 ms) to it.
        /// </summary>
        public const long Date = 1325412000000;

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Each message is {address, body, type}; message i is dated Date + i minutes.
        /// </summary>
        public static void Create(string path, string[][] live, string[][] deleted)
        {
            using (var connection = new SQLiteConnection("Data Source=" + path))
            {
                connection.Open();
                // Set before any writes so the later DELETE leaves the removed rows' data
                // unzeroed.
                Execute(connection, "PRAGMA secure_delete=OFF");
                Execute(connection, "CREATE TABLE sms (_id INTEGER PRIMARY KEY,thread_id INTEGER,address TEXT,person INTEGER,date INTEGER,date_sent INTEGER DEFAULT 0,protocol INTEGER,read INTEGER DEFAULT 0,status INTEGER DEFAULT -1,type INTEGER,reply_path_present INTEGER,subject TEXT,body TEXT,service_center TEXT,locked INTEGER DEFAULT 0,error_code INTEGER DEFAULT 0,seen INTEGER DEFAULT 0)");
                // Shared across both loops so dates keep rising: with 2 deleted and 1 live
                // message, the live one is dated Date + 2 minutes.
                var i = 0;
                foreach (var message in deleted)
                {
                    Insert(connection, message, i++);
                }
                foreach (var message in live)
                {
                    Insert(connection, message, i++);
                }
                // A fresh table numbers _id from 1, so ids up to deleted.Length are exactly the
                // deleted messages; with none, nothing matches.
                Execute(connection, "DELETE FROM sms WHERE _id <= " + deleted.Length);
            }
        }

        private static void Insert(SQLiteConnection connection, string[] message, int i)
        {
            using (var command = new SQLiteCommand("INSERT INTO sms (thread_id,address,date,type,body) VALUES (1,@address,@date,@type,@body)", connection))
            {
                command.Parameters.AddWithValue("@address", message[0]);
                command.Parameters.AddWithValue("@date", Date + i * 60000L);
                // message[2] must be an integer string, or int.Parse throws.
                command.Parameters.AddWithValue("@type", int.Parse(message[2]));
                command.Parameters.AddWithValue("@body", message[1]);
                command.ExecuteNonQuery();
            }
        }

        private static void Execute(SQLiteConnection connection, string sql)
        {
            using (var command = new SQLiteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
