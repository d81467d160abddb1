/*
 * Recovers SMS rows from an SQLite database file and keeps only those that no longer exist in the
 * live sms table. DoRecovery first narrows TablePatterns for the sms table to the chosen maker and
 * versions, then runs the base recovery. It then checks each entry in Recovered against the sms
 * table and adds the unmatched ones to RecoveredFiltered. FillModel is the override that fills one
 * Message field from a single decoded cell, using the pattern's column mappings.
 */
using System;
using System.Data.SQLite;
using System.Linq;
using RecoveryAlgorithms.Models;
using RecoveryAlgorithms.Utils;

namespace RecoveryAlgorithms.Services
{
    public class MessagesSQLiteRecovery : AbstractSQLiteRecovery<Message>
    {
        public void DoRecovery(string sqliteDatabaseFileFullPath, AndroidProducts product, AndroidVersions[] androidVersions)
        {
            var messageSQLiteSignature = SqLiteTableSignatures.Find("HomeDomain", "mmssms.db", "sms");

            // The two Where clauses are independent: a pattern stays if any supported value equals
            // the maker name and any supported value equals one of the requested version names,
            // using exact, case-sensitive string comparison.
            TablePatterns = messageSQLiteSignature.TablePatterns.Where(p => p.SupportedVersions
                    .Any(s=>s.Value.Equals(product.ToString()))).Where(p => p.SupportedVersions
                        .Any(s => androidVersions.Any(av => av.ToString().Equals(s.Value))))
                            .ToList();

            // Runs only after TablePatterns has been narrowed above; the loop below reads
            // Recovered after this call returns.
            base.DoRecovery(sqliteDatabaseFileFullPath);

            using (var sqliteConnection = new SQLiteConnection(ConnectionStringForSQLiteConnection(sqliteDatabaseFileFullPath)))
            {
                sqliteConnection.Open();

                foreach (var message in Recovered)
                {
                    if(!string.IsNullOrEmpty(message.Text))
                    { 
                        // Messages whose OriginalDate equals double.MinValue get no lookup and
                        // never reach RecoveredFiltered.
                        if (!message.OriginalDate.Equals(double.MinValue))
                        { 

                            using (var selectComand = new SQLiteCommand(sqliteConnection))
                            {
                                string query = string.Empty;

                                // A date of zero or below is not used for matching, so only the
                                // body is compared; for example, OriginalDate 0 with body "hi"
                                // matches any live row whose body is "hi".
                                if (message.OriginalDate <= 0)
                                {
                                    query = $"SELECT body, date FROM sms where body=@BODY";
                                    selectComand.Parameters.AddWithValue("@BODY", message.Text);
                                }
                                else
                                {
                                    query = $"SELECT body, date FROM sms where body=@BODY and date=@DATE";
                                    selectComand.Parameters.AddWithValue("@BODY", message.Text);
                                    selectComand.Parameters.AddWithValue("@DATE", message.OriginalDate);
                                }

                                selectComand.CommandText = query;
                                selectComand.Prepare();

                                using (var reader = selectComand.ExecuteReader())
                                {
                                    // A message is kept only when the query returns no row, so
                                    // recovered entries that still exist in the live table are
                                    // dropped.
                                    if (!reader.Read())
                                    {
                                        RecoveredFiltered.Add(message);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Finds the first mapping whose Column equals columnIndex and sets the Message property
        /// named by that mapping. The trailing break means later mappings for the same column are
        /// ignored, and a value for an unmapped column changes nothing.
        /// </summary>
        public override void FillModel(long columnIndex, object value, ref Message message, SQLiteSignature.TablePattern tablePattern)
        {
            foreach (var columnMapping in tablePattern.AttributesMappings)
            { 
                if (columnMapping.Column == columnIndex)
                {
                    if (columnMapping.Name.Equals("address"))
                    {
                        message.Address = value.ToString();
                    }

                    if (columnMapping.Name.Equals("date"))
                    {
                        DateTime? timestamp = null;

                        // An int or double is read as seconds from the 2001 epoch and a long as
                        // milliseconds from the 1970 epoch; for example, long 86400000 is one day
                        // after the 1970 epoch, shown in local time. Any other type leaves
                        // timestamp null.
                        if (value is int)
                        {
                            timestamp = DateUtils.DoubleToIOSDateTime((int)value);
                        }
                        else if (value is double)
                        {
                            timestamp = DateUtils.DoubleToIOSDateTime((double)value);
                        }
                        else if (value is long)
                        {
                            timestamp = DateUtils.LongToAndroidDateTime((long)value);
                        }

                        // Future or unconverted timestamps get the blank placeholder instead of a
                        // formatted date; the double overload returns null when AddSeconds
                        // overflows.
                        if (timestamp != null && timestamp.Value < DateTime.Now)
                        {
                            message.FormattedDate = DateUtils.DateTimeToString(timestamp.Value);
                        }
                        else
                        {
                            message.FormattedDate = StringUtils.EmptyStringBlankSpace;
                        } 
 
                        // OriginalDate keeps the raw cell value whatever the formatting outcome,
                        // since DoRecovery matches it against the live date column.
                        message.OriginalDate = System.Convert.ToDouble(value);
                    }
                    if (columnMapping.Name.Equals("body"))
                    {
                        message.Text = value.ToString();

                    }
                    if (columnMapping.Name.Equals("type"))
                    {
                        message.Type = (int)value;
                        break;
                    }

                    break;
                }
            }
        }
    }
}
