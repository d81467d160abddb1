/*
 * Converts numeric timestamps to DateTime values and fixed-format strings. Two epochs are used:
 * seconds from the start of 2001 in the IOS-named methods, and seconds or milliseconds from the
 * 1970 Unix epoch elsewhere. Results are turned into local time. Zero, null or out-of-range inputs
 * map to null, an empty string or a hyphen placeholder, depending on the method.
 * MessagesSQLiteRecovery uses these helpers to format SMS dates.
 */
using System;

namespace RecoveryAlgorithms.Utils
{ 
    public static class DateUtils
    {
        public static readonly DateTime IOSDateTimeOffset = new DateTime(2001, 1, 1, 0, 0, 0, 0);
        public static readonly DateTime UnixDateTimeOffset = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        public const double ToUnixOffset = 978285600;
        const string DefaultDataTimeFormat = @"yyyy-MM-dd HH:mm:ss";
        const string DefaultShortExportToServerDataTimeFormat = @"MM-dd-yyyy HH:mm";
        const string DayMonthDateTimeFormat = @"dd.MM.";

        public static DateTime ConvertFromUnixTimestampToDateTime(double unixTime)
        {
            System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            dtDateTime = dtDateTime.AddSeconds(unixTime);
            dtDateTime = dtDateTime.ToLocalTime();
            return dtDateTime;
        }

        public static string ConvertFromUnixTimestampToString(double timestamp)
        {
            // Truncation to int means any value whose whole part is zero, such as 0.7, gives an
            // empty string instead of the epoch itself.
            if ((int)timestamp == 0)
            {
                return string.Empty;
            }

            return ConvertFromUnixTimestampToDateTime(timestamp).ToString(DefaultDataTimeFormat);
  
        }
 
        public static string ConvertToString(double timestamp)
        {
            if ((int)timestamp == 0)
            {
                return string.Empty;
            }
        
            // A double argument binds to the non-nullable overload, which returns null when
            // AddSeconds overflows; that is why the result is checked for null.
            DateTime? dateTime = DateUtils.DoubleToIOSDateTime(timestamp);

            if (dateTime != null)
            {
                return dateTime.Value.ToString(DefaultDataTimeFormat);
            }
                            
            return string.Empty;
        }

        public static string DateTimeToString(DateTime dateTime)
        {
            return dateTime.ToString(DefaultDataTimeFormat);
        }

        public static string DateTimeToShortStringForExportToServer(DateTime dateTime)
        {
            return dateTime.ToString(DefaultShortExportToServerDataTimeFormat);
        }

        public static string DateTimeToStringDayMonth(DateTime dateTime)
        {
            return dateTime.ToString(DayMonthDateTimeFormat);
        }

        public static DateTime StringToDateTime(string dateTime) {
            return System.Convert.ToDateTime(dateTime);
        }
 
        public static string LongToString(double millis)
        {
            System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // The argument counts milliseconds from the 1970 epoch in UTC and is converted to
            // local time before formatting.
            System.DateTime utcDateTimeOld = dtDateTime.AddMilliseconds((double)millis);
            utcDateTimeOld = utcDateTimeOld.ToLocalTime();
            return DateUtils.DateTimeToString(utcDateTimeOld);
        }

        /// <summary>
        /// Reached only with a double? argument, and null gives null. Negative values count back
        /// from the start of the current year, so -3600 gives one hour before it; other values
        /// count seconds forward from the 2001 epoch.
        /// </summary>
        public static DateTime? DoubleToIOSDateTime(double? timestamp)
        {
            if (timestamp != null)
            {
                if (timestamp < 0 && timestamp!=null)
                {
                    var year = DateTime.Now.Year;
                    DateTime dateTime = new DateTime(year, 1, 1);
                    DateTime outTime = dateTime.AddSeconds(timestamp.Value);

                    return outTime.ToLocalTime();
                }
                else
                {   
                    // This DateTime has Kind Unspecified, which ToLocalTime treats as UTC, so the
                    // epoch is read as UTC.
                    DateTime utcDateTimeNew = new DateTime(2001, 1, 1, 0, 0, 0, 0);
                    return utcDateTimeNew.AddSeconds(timestamp.Value).ToLocalTime();
                }
            }

            return null;
        }

        public static DateTime? LongToIOSDateTime(long timestamp)
        {
            if (timestamp != 0)
            {
                DateTime utcDateTimeNew = new DateTime(2001, 1, 1, 0, 0, 0, 0);
                return utcDateTimeNew.AddSeconds(timestamp).ToLocalTime();
            }

            return null;
        }

        /// <summary>
        /// Zero means no value and yields null; any other value counts milliseconds from the 1970
        /// epoch, so 1000 is one second after it.
        /// </summary>
        public static DateTime? LongToAndroidDateTime(long timestamp)
        {
            if (timestamp != 0)
            {
                DateTime utcDateTimeNew = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                return utcDateTimeNew.AddMilliseconds(timestamp).ToLocalTime();
            }

            return null;
        }



        /// <summary>
        /// Counts seconds from the 2001 epoch; a value so large that AddSeconds throws yields null
        /// instead of an exception.
        /// </summary>
        public static DateTime? DoubleToIOSDateTime(double timestamp)
        {
            DateTime utcDateTimeNew = new DateTime(2001, 1, 1, 0, 0, 0, 0);

            try { 

                return utcDateTimeNew.AddSeconds(timestamp).ToLocalTime();
            }
            catch (Exception)
            {

                return null;
            }
        }

        /// <summary>
        /// Zero gives the hyphen placeholder rather than the epoch date.
        /// </summary>
        public static string IOSDateTimeToString(long timestamp)
        {
            if (timestamp != 0)
            {
                var date = LongToIOSDateTime(timestamp);

                if (date != null)
                {
                    return date.Value.ToString(DefaultDataTimeFormat);
                }
                else
                {
                    return StringUtils.EmptyStringHyphen;
                }
            }

            return StringUtils.EmptyStringHyphen;

        }

        public static string IOSDateTimeToString(long? date)
        {
            if (date != null)
            {
                return IOSDateTimeToString(date.Value);
            }
            else
            {
                return StringUtils.EmptyStringHyphen;
            } 
        }
    }
}
