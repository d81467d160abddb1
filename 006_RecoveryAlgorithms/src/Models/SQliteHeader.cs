/*
 * Holds values read from an SQLite database header, such as page size, page count and freelist
 * details, plus the file path.
 */
using System;

namespace RecoveryAlgorithms.Models
{
    public class SQLiteHeader
    {
        public String SqliteDatabaseFileFullPath { get; set; }  
        public String Signature { get; set; }
        public int PageSize { get; set; }
        public int NumberOfPages { get; set; }
        public int PageNumberOfFirstFreelistTrunkPage { get; set; }
        public int TotalNumberOfFreelistPagesBytestotalNumberOfFreelistPages { get; set; }
        public int HighestNumberedRootPageNumber { get; set; }
        public Boolean IsAutoVacuum { get; set; }

        public long SqliteDatabaseSizeInBytes()
        {
            // Casting before multiplying avoids int overflow, e.g. 4096 × 1,000,000 =
            // 4,096,000,000 exceeds int's maximum.
            return (long)NumberOfPages * PageSize;
        }
    }
}
