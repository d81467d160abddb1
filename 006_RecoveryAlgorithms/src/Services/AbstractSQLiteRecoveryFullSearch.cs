/*
 * Parses every page as a table page from offset zero through ParseHeaderAndData. Any exception
 * from that parse is swallowed, so a damaged page never propagates an error out of
 * ProcessSQLitePage.
 */
using System;
using RecoveryAlgorithms.Models;
using RecoveryAlgorithms.Utils;

namespace RecoveryAlgorithms.Services
{
    public abstract class AbstractSQLiteRecoveryFullSearch<T> : AbstractSQLiteRecovery<T>
        where T : IRecoveryObject
    {
        public override void ProcessSQLitePage(ref byte[] bufferPage)
        {
            byte pageType = bufferPage[0];

            try
            {
                ParseHeaderAndData(bufferPage, 0);
            }
            catch (Exception)
            {
            }
        }
    }
}
