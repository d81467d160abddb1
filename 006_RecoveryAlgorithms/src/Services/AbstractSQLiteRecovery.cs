/*
 * Reads a whole SQLite file into memory and rebuilds records of the shapes in TablePatterns,
 * looking only where deleted data can remain. DoRecovery takes the page size and freelist head
 * from the file header, collects the freelist page numbers, then hands each page to
 * ProcessSQLitePage. That method scans freelist pages whole, and in table leaf pages it scans the
 * unallocated gap and each freeblock. ParseHeaderAndData tries every pattern at every byte. A
 * match is decoded by ReadRecord, mapped into a T by the subclass's FillModel and added to
 * Recovered unless an equal record is already there. TablePatterns must be filled before
 * DoRecovery is called, and the constructor throws if the signatures file cannot be opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using RecoveryAlgorithms.Models;
using RecoveryAlgorithms.Utils;

namespace RecoveryAlgorithms.Services
{
    /// <summary>
    /// Reads a SQLite file page by page and rebuilds the records that fit one of the table
    /// patterns, also where the database no longer points at them.
    /// </summary>
    public abstract class AbstractSQLiteRecovery<T> where T : IRecoveryObject
    {
        /// <summary>
        /// In a pattern's header, these stand for a text or a blob of any length.
        /// </summary>
        public const int AnyText = -1;
        public const int AnyBlob = -2;

        /// <summary>
        /// Page-type byte of a table b-tree leaf page in the SQLite file format; interior and index
        /// pages have other values.
        /// </summary>
        private const byte LeafTablePage = 0x0D;

        public SQLiteTableSignatures SqLiteTableSignatures { get; set; }
        public List<SQLiteSignature.TablePattern> TablePatterns { get; set; }
        public List<T> Recovered { get; private set; }
        public List<T> RecoveredFiltered { get; private set; }
        private SQLiteHeader _header;

        /// <summary>
        /// Trunk and leaf page numbers of the freelist, filled by ReadFreelist before the page loop
        /// starts.
        /// </summary>
        private HashSet<int> _freelistPages = new HashSet<int>();
        /// <summary>
        /// Shared between DoRecovery's loop, which sets it (1-based), and ProcessSQLitePage, which
        /// reads it to test freelist membership.
        /// </summary>
        private int _pageNumber;

        protected AbstractSQLiteRecovery()
        {
            TablePatterns = new List<SQLiteSignature.TablePattern>();
            Recovered = new List<T>();
            RecoveredFiltered = new List<T>();

            var signaturesFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "signatures.xml");
            using (var stream = File.OpenRead(signaturesFile))
            {
                SqLiteTableSignatures = (SQLiteTableSignatures)new XmlSerializer(typeof(SQLiteTableSignatures)).Deserialize(stream);
            }
        }

        public string ConnectionStringForSQLiteConnection(string path)
        {
            return "Data Source=" + path + ";Read Only=True";
        }

        public void DoRecovery(string path)
        {
            var file = File.ReadAllBytes(path);

            // Standard SQLite header offsets: 16 holds the page size, 28 the page count, 32 the
            // first freelist trunk, 36 the freelist total and 52 the largest root page.
            var pageSize = BigEndianBitConverter.ToUInt16(file, 16);
            _header = new SQLiteHeader
            {
                SqliteDatabaseFileFullPath = path,
                Signature = Encoding.ASCII.GetString(file, 0, 15),
                // The value 1 stands for 65536, which does not fit the two bytes.
                PageSize = pageSize == 1 ? 65536 : pageSize,
                NumberOfPages = BigEndianBitConverter.ToInt32(file, 28),
                PageNumberOfFirstFreelistTrunkPage = BigEndianBitConverter.ToInt32(file, 32),
                TotalNumberOfFreelistPagesBytestotalNumberOfFreelistPages = BigEndianBitConverter.ToInt32(file, 36),
                HighestNumberedRootPageNumber = BigEndianBitConverter.ToInt32(file, 52)
            };
            // A nonzero largest-root-page field means the database uses auto or incremental
            // vacuum.
            _header.IsAutoVacuum = _header.HighestNumberedRootPageNumber != 0;

            // The page count comes from the file length, and a trailing partial page is dropped:
            // 10000 bytes with 4096-byte pages gives 2 pages.
            var pages = (int)(file.Length / _header.PageSize);
            ReadFreelist(file, pages);

            for (_pageNumber = 1; _pageNumber <= pages; _pageNumber++)
            {
                var page = new byte[_header.PageSize];
                // Page n starts at (n-1)*PageSize, computed in long; page 3 of 4096 starts at byte
                // 8192.
                Array.Copy(file, (long)(_pageNumber - 1) * _header.PageSize, page, 0, _header.PageSize);
                ProcessSQLitePage(ref page);
            }
        }

        /// <summary>
        /// Each freelist trunk page holds the next trunk page, a count, then its leaf pages.
        /// </summary>
        private void ReadFreelist(byte[] file, int pages)
        {
            _freelistPages.Clear();
            var trunk = _header.PageNumberOfFirstFreelistTrunkPage;
            // The walk ends at a zero link, at a number outside the file, or at a trunk already
            // seen, so a cyclic chain cannot loop forever.
            while (trunk > 0 && trunk <= pages && _freelistPages.Add(trunk))
            {
                var start = (trunk - 1) * _header.PageSize;
                var leaves = BigEndianBitConverter.ToInt32(file, start + 4);
                // The stated leaf count is capped so that the reads stay inside the trunk page.
                for (var i = 0; i < leaves && 8 + 4 * i < _header.PageSize; i++)
                {
                    _freelistPages.Add(BigEndianBitConverter.ToInt32(file, start + 8 + 4 * i));
                }
                trunk = BigEndianBitConverter.ToInt32(file, start);
            }
        }

        /// <summary>
        /// Looks where deleted records stay: a whole freelist page, and in a table leaf page the
        /// unallocated space and every freeblock.
        /// </summary>
        public virtual void ProcessSQLitePage(ref byte[] page)
        {
            if (_freelistPages.Contains(_pageNumber))
            {
                // A freelist page holds no live cells, so it is scanned from its first byte.
                ParseHeaderAndData(page, 0);
                return;
            }

            if (page[0] != LeafTablePage)
            {
                return;
            }

            // A leaf page header is 8 bytes, with the cell count at offset 3 and the content start
            // at offset 5, followed by 2 bytes per cell pointer. For 5 cells with content at 3000,
            // bytes 18 to 2999 are scanned.
            var cells = BigEndianBitConverter.ToUInt16(page, 3);
            var unallocatedStart = 8 + 2 * cells;
            var unallocatedEnd = BigEndianBitConverter.ToUInt16(page, 5);
            if (unallocatedEnd > unallocatedStart)
            {
                ParseHeaderAndData(page.Skip(unallocatedStart).Take(unallocatedEnd - unallocatedStart).ToArray(), 0);
            }

            // The page header's first-freeblock field sits at offset 1, so it reads as a chain link.
            var previous = 0;
            var freeblock = SQLiteUtils.NextFreeblockOffset(page, 1);
            // Offsets must rise strictly and leave room for the 4-byte freeblock header. A zero,
            // backward or repeated link therefore stops the chain.
            while (freeblock > previous && freeblock < page.Length - 4)
            {
                ParseHeaderAndData(SQLiteUtils.FreeblockData(page, freeblock), 0);
                previous = freeblock;
                freeblock = SQLiteUtils.NextFreeblockOffset(page, freeblock);
            }
        }

        /// <summary>
        /// Finds, from offset on, the record headers whose serial types fit a pattern, and adds
        /// each record once to Recovered.
        /// </summary>
        public void ParseHeaderAndData(byte[] page, int offset)
        {
            // Each pattern's allowed serial types per column are built once, not once per byte.
            var headers = TablePatterns.Select(p => p.Header()).ToList();
            for (var position = offset; position < page.Length; position++)
            {
                for (var i = 0; i < TablePatterns.Count; i++)
                {
                    var info = MatchHeader(page, position, TablePatterns[i], headers[i]);
                    if (info == null)
                    {
                        continue;
                    }

                    var end = ReadRecord(page, info);
                    if (end > 0)
                    {
                        // The scan resumes just past the decoded record, because the loop adds 1,
                        // and no other pattern is tried at this offset. A record that ran off the
                        // page returns 0, and the next pattern is tried instead.
                        position = (int)end - 1;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the serial types of the pattern's columns at position. When the first column may
        /// hold no bytes (the rowid's NULL), it is also tried as overwritten, since the freeblock
        /// header takes the first four bytes of a deleted cell.
        /// </summary>
        private static SQLiteTableHeaderInfo MatchHeader(byte[] page, int position, SQLiteSignature.TablePattern tablePattern, List<int[]> columns)
        {
            var info = ReadSerialTypes(page, position, columns, 0);
            // The retry happens only when the pattern lets column 0 be NULL.
            if (info == null && columns[0].Contains(0))
            {
                info = ReadSerialTypes(page, position, columns, 1);
            }
            if (info != null)
            {
                info.TablePattern = tablePattern;
            }
            return info;
        }

        private static SQLiteTableHeaderInfo ReadSerialTypes(byte[] page, int position, List<int[]> columns, int firstColumn)
        {
            var info = new SQLiteTableHeaderInfo { HeaderStartIndex = position };
            for (var column = 0; column < firstColumn; column++)
            {
                // A skipped column is recorded as serial type 0 taking 0 header bytes, that is, a
                // NULL with no data.
                info.Header.Add(new[] { 0, 0 });
            }

            long index = position;
            for (var column = firstColumn; column < columns.Count; column++)
            {
                if (index >= page.Length)
                {
                    return null;
                }
                int[] serialType;
                try
                {
                    serialType = SQLiteUtils.ParseVarInt(page, index);
                }
                catch (Exception)
                {
                    return null;
                }
                if (!Allows(columns[column], serialType[0]))
                {
                    return null;
                }
                info.Header.Add(serialType);
                // serialType[1] is the varint's length in bytes, so index moves to the next
                // column's serial type.
                index += serialType[1];
            }
            info.Valid = true;
            return info;
        }

        private static bool Allows(int[] allowed, int serialType)
        {
            // An exact match always passes. Otherwise an odd type of 13 or more is text and an
            // even type of 12 or more is a blob: type 23 is 5 bytes of text and type 12 an empty
            // blob.
            return allowed.Contains(serialType)
                || serialType >= 13 && SQLiteUtils.IsOdd(serialType) && allowed.Contains(AnyText)
                || serialType >= 12 && !SQLiteUtils.IsOdd(serialType) && allowed.Contains(AnyBlob);
        }

        /// <summary>
        /// Decodes the record's values and fills a model; returns where the record ends, or 0 when
        /// its data does not fit the page.
        /// </summary>
        private long ReadRecord(byte[] page, SQLiteTableHeaderInfo info)
        {
            var index = info.DataStartIndex();
            var values = new object[info.Header.Count];
            for (var column = 0; column < info.Header.Count; column++)
            {
                var size = DataSize(info.Header[column][0]);
                if (index + size > page.Length)
                {
                    // A value cut by the buffer end rejects the whole record, and nothing is
                    // added.
                    return 0;
                }
                values[column] = ReadValue(page, (int)index, info.Header[column][0], size);
                index += size;
            }

            var model = Activator.CreateInstance<T>();
            foreach (var mapping in info.TablePattern.AttributesMappings)
            {
                // Mappings beyond the decoded columns or to NULL values are skipped, so FillModel
                // never receives null and the model keeps its defaults there.
                if (mapping.Column < values.Length && values[mapping.Column] != null)
                {
                    FillModel(mapping.Column, values[mapping.Column], ref model, info.TablePattern);
                }
            }
            model.Recovered = true;

            // Duplicates are found by a linear IsEqual scan, so a record present in both a
            // freeblock and the unallocated gap is kept once.
            if (!Recovered.Any(r => r.IsEqual(model)))
            {
                Recovered.Add(model);
            }
            return index;
        }

        private static int DataSize(int serialType)
        {
            switch (serialType)
            {
                // Types 0, 8 and 9 carry no data bytes, since 8 and 9 are the constants 0 and 1.
                // Types 1 to 4 take as many bytes as their number, and text or blob types take
                // (N-12)/2 bytes, so type 27 takes 7.
                case 0: case 8: case 9: return 0;
                case 5: return 6;
                case 6: case 7: return 8;
                default: return serialType >= 12 ? (serialType - 12) / 2 : serialType;
            }
        }

        private static object ReadValue(byte[] page, int index, int serialType, int size)
        {
            switch (serialType)
            {
                case 0: return null;
                case 1: return (int)(sbyte)page[index];
                case 2: return (int)BigEndianBitConverter.ToInt16(page, index);
                // A 24-bit integer takes the signed top two bytes shifted left by 8, plus the
                // third byte. Bytes FF FF FE give -256 | 0xFE = -2.
                case 3: return (BigEndianBitConverter.ToInt16(page, index) << 8) | page[index + 2];
                case 4: return BigEndianBitConverter.ToInt32(page, index);
                // A 48-bit integer takes the signed top 16 bits shifted left by 32, OR'd with the
                // unsigned low 32 bits, so the sign is kept.
                case 5: return ((long)BigEndianBitConverter.ToInt16(page, index) << 32) | BigEndianBitConverter.ToUInt32(page, index + 2);
                case 6: return BigEndianBitConverter.ToInt64(page, index);
                // Type 7 is a big-endian IEEE 754 double.
                case 7: return BitConverter.Int64BitsToDouble(BigEndianBitConverter.ToInt64(page, index));
                case 8: return 0;
                case 9: return 1;
                default:
                    if (SQLiteUtils.IsOdd(serialType))
                    {
                        // Text is decoded as UTF-8 whatever encoding the database header declares,
                        // and an even type is copied out as blob bytes.
                        return Encoding.UTF8.GetString(page, index, size);
                    }
                    return page.Skip(index).Take(size).ToArray();
            }
        }

        /// <summary>
        /// Gets the zero-based column index and its non-null decoded value, which is an int, long,
        /// double, string or byte[], and stores it in the model as the pattern's mappings direct.
        /// </summary>
        public abstract void FillModel(long columnIndex, object value, ref T model, SQLiteSignature.TablePattern tablePattern);
    }
}
