/*
 * Tests MessagesSQLiteRecovery and SQLiteUtils on SMS databases that SmsDatabase.Create builds
 * from rows that stay and rows the tests expect recovery to return. LocalDate formats Unix
 * milliseconds in the machine's time zone, which is the form the tests expect FormattedDate to
 * take. One test runs RecoveryClass.Main by reflection on a sample database and counts the blocks
 * it prints.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using RecoveryAlgorithms;
using RecoveryAlgorithms.Models;
using RecoveryAlgorithms.Services;
using RecoveryAlgorithms.Utils;
using Xunit;

namespace BackEnd.Tests
{
    public class RecoveryTests
    {
        private static string LocalDate(long millis)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(millis).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        [Fact]
        public void DoRecovery_FindsTheDeletedMessagesAndNoneOfTheLiveOnes()
        {
            var path = Path.Combine(SmsDatabase.NewFolder(), "mmssms.db");
            // The expected rows are also long, so their cell's length varint takes two bytes. The
            // freeblock header then spares the record header, unlike the short-record case.
            SmsDatabase.Create(path,
                new[] { new[] { "5554", "A message that is still in the table, kept as it was sent, and long enough that its payload needs two length bytes.", "1" } },
                new[]
                {
                    new[] { "5556", "The door code is 4471, please keep it to yourself this time, and tell the others to use the side entrance today.", "1" },
                    new[] { "5558", "I sent the contract back on Monday, signed on every page as asked, with the two copies for your files as well.", "2" }
                });

            var recovery = new MessagesSQLiteRecovery();
            recovery.DoRecovery(path, AndroidProducts.Nexus, new[] { AndroidVersions.Android40 });

            // Sorted by address so that the assertions do not depend on the order in which
            // recovery finds the records.
            var found = recovery.RecoveredFiltered.OrderBy(m => m.Address).ToList();
            Assert.Equal(new[] { "5556", "5558" }, found.Select(m => m.Address));
            Assert.Equal("The door code is 4471, please keep it to yourself this time, and tell the others to use the side entrance today.", found[0].Text);
            Assert.Equal(new[] { 1, 2 }, found.Select(m => m.Type));
            Assert.Equal(LocalDate(SmsDatabase.Date), found[0].FormattedDate);
            // The second expected row is dated 60000 ms, one minute, after SmsDatabase.Date.
            Assert.Equal(LocalDate(SmsDatabase.Date + 60000), found[1].FormattedDate);
            Assert.All(found, m => Assert.True(m.Recovered));
        }

        [Fact]
        public void Main_PrintsABlockForEachDeletedMessageOfTheSample()
        {
            // Main opens .\Resources\... under the current folder; where a backslash is no
            // separator, the sample is copied under that very name.
            if (!File.Exists(RecoveryClass.ConnectionString()))
            {
                File.Copy(Path.Combine("Resources", "mmssmsEmulatorGalaxyNexus40.db"), RecoveryClass.ConnectionString());
            }
            var output = new StringWriter();
            Console.SetOut(output);
            // Main is static and not public, so it is reached by reflection and given an empty
            // argument array.
            typeof(RecoveryClass).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });

            var printed = output.ToString();
            // Splitting on the block opener gives one more piece than there are blocks, so 3 means
            // three printed messages.
            Assert.Equal(3, printed.Split(new[] { "|====" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("|====5556" + Environment.NewLine, printed);
            Assert.Contains("The door code is 4471, do not share it." + Environment.NewLine + "===========|", printed);
        }

        [Fact]
        public void ParseVarInt_ShiftsInEachByteOfAThreeByteVarInt()
        {
            // The bytes hold 7 bits each: 1·16384 + 1·128 + 1 = 16513. The 3 is the count of bytes
            // read from offset 0.
            Assert.Equal(new[] { 16513, 3 }, SQLiteUtils.ParseVarInt(new byte[] { 0x81, 0x81, 0x01 }, 0));
        }

        [Fact]
        public void DoRecovery_FindsAShortRecordWhoseFirstSerialTypeIsOverwritten()
        {
            // A payload under 128 bytes has a one-byte length, so the freeblock header that takes
            // the deleted cell's first four bytes also covers the serial type of the first column.
            var path = Path.Combine(SmsDatabase.NewFolder(), "mmssms.db");
            SmsDatabase.Create(path, new[] { new[] { "5556", "Still here", "1" } }, new[] { new[] { "5554", "Ok", "2" } });

            var recovery = new MessagesSQLiteRecovery();
            recovery.DoRecovery(path, AndroidProducts.Nexus, new[] { AndroidVersions.Android40 });

            // Single also asserts that exactly one message comes back.
            Assert.Equal("Ok", recovery.RecoveredFiltered.Single().Text);
        }

        [Fact]
        public void DoRecovery_KeepsOnlyThePatternsOfTheProductAndVersion()
        {
            var path = Path.Combine(SmsDatabase.NewFolder(), "mmssms.db");
            SmsDatabase.Create(path, new string[0][], new string[0][]);

            var recovery = new MessagesSQLiteRecovery();
            recovery.DoRecovery(path, AndroidProducts.Samsung, new[] { AndroidVersions.Android23 });
            // Samsung with Android23 keeps exactly one table pattern, whose header has 16 columns.
            Assert.Equal(16, recovery.TablePatterns.Single().Header().Count);

            recovery.DoRecovery(path, AndroidProducts.Samsung, new AndroidVersions[0]);
            // An empty version list keeps no pattern at all.
            Assert.Empty(recovery.TablePatterns);
        }
    }
}
