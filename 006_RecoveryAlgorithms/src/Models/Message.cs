/*
 * Holds one text message row recovered from a database, compares two rows by content, and maps the
 * numeric type code to a readable label.
 */
using System;

namespace RecoveryAlgorithms.Models
{
    public class Message : IRecoveryObject
    {
        public bool Recovered { get; set; }
        public long RowId { get; set; }
        public string Address { get; set; }
        public string Text { get; set; }
        public double OriginalDate { get; set; }
        public string FormattedDate { get; set; }
        public int Type { get; set; }

        public string FormattedType
        {
            get
            {
                // Codes 1, 2, 3 and 5 get labels; any other value, such as 4 or 0, yields Unknown.
                if (Type == 1)
                {
                    return "Received";
                }
                else if (Type == 2)
                {
                    return "Sent";
                }
                else if (Type == 3)
                {
                    return "Draft";
                }
                else if (Type == 5)
                {
                    return "Failed to send";
                }
                return "Unknown";
            }
        }

        /// <summary>
        /// Casts the argument to Message, so another IRecoveryObject type throws
        /// InvalidCastException; RowId, Recovered and FormattedDate are ignored, so rows with equal
        /// text, address, date and type match.
        /// </summary>
        public bool IsEqual(IRecoveryObject recoveryObject)
        {
            Message m = (Message)recoveryObject;

            if (String.CompareOrdinal(m.Text, this.Text) != 0)
                return false;
            if (String.CompareOrdinal(m.Address, this.Address) != 0)
                return false;
            if (m.OriginalDate != this.OriginalDate)
                return false;
            if (m.Type != this.Type)
                return false;

            return true;
        }
    }
}
