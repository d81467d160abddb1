/*
 * Records where a table record header starts, its row id, the matched TablePattern and the header
 * entries, whose second element is summed as a length.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RecoveryAlgorithms.Models
{
    public class SQLiteTableHeaderInfo
    {
        public Boolean Valid { get; set; }
        public List<int[]> Header { get; set; }
        public long HeaderStartIndex { get; set;  }
        public long RowId { get; set; }
        public SQLiteSignature.TablePattern TablePattern { get; set; }

        public SQLiteTableHeaderInfo()
        {
            Header = new List<int[]>();
        }

        public int HeaderLength()
        {
            // Sums index 1 of every entry, so each array needs at least two elements; an empty
            // Header gives 0.
            return Header.Sum(ints => ints[1]);
        }

        public long DataStartIndex()
        {
            return HeaderStartIndex + HeaderLength();
        }

        public long DataContentLenght()
        {
            // Same sum as HeaderLength, accumulated in a long.
            long sum = 0;
            foreach (var inte in Header)
            {
                sum += inte[1];
            }
            return sum;
        }
    }
}
