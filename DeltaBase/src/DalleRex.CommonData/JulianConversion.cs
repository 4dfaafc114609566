using System;

namespace DalleRex.CommonData
{
    /// <summary>
    /// Converts times between dates, "Julian" seconds (seconds since 01/01/1970 00:00, local time) and the
    /// logger's own clock (seconds since 01/01/2000 00:00, local time).
    /// </summary>
    public class JulianConversion
    {
        private static readonly DateTime JULIAN_EPOCH = new DateTime(1970, 1, 1);
        private static readonly DateTime LOGGER_EPOCH = new DateTime(2000, 1, 1);
        /// <summary>
        /// This is 10957 days (30 years, seven of them leap years) * 86400 = 946684800 seconds.
        /// </summary>
        private static readonly long LOGGER_OFFSET = (long)(LOGGER_EPOCH - JULIAN_EPOCH).TotalSeconds;

        /// <summary>
        /// Gets the current time in Julian seconds.
        /// </summary>
        public uint GetCurrentJulianTime()
        {
            // DateTime.Now is local time, so these seconds follow the machine's clock and zone,
            // not UTC.
            return (uint)DateTimeToJulSecs(DateTime.Now);
        }

        /// <summary>
        /// Gets the current time in the logger's format, moved by a number of seconds.
        /// </summary>
        public uint GetCurTimeLoggerFormat(int offsetSeconds)
        {
            // The sum is worked out as a long, so a negative offset is allowed before the cast to
            // uint.
            return (uint)(GetTimeLoggerFormat(GetCurrentJulianTime()) + offsetSeconds);
        }

        /// <summary>
        /// Converts Julian seconds to the logger's format.
        /// </summary>
        public uint GetTimeLoggerFormat(uint julian)
        {
            // Example: Julian 946684860 gives 60. A time before 2000 wraps to a large uint.
            return (uint)(julian - LOGGER_OFFSET);
        }

        /// <summary>
        /// Converts a time in the logger's format to Julian seconds.
        /// </summary>
        public long LoggerTimeToJulian(uint loggerTime)
        {
            return loggerTime + LOGGER_OFFSET;
        }

        /// <summary>
        /// Converts Julian seconds to a date.
        /// </summary>
        public DateTime JulianToDateTime(long julian)
        {
            // The result has DateTimeKind.Unspecified. It is read as local time.
            return JULIAN_EPOCH.AddSeconds(julian);
        }

        /// <summary>
        /// Converts a date to Julian seconds.
        /// </summary>
        public long DateTimeToJulSecs(DateTime time)
        {
            return (long)(time - JULIAN_EPOCH).TotalSeconds;
        }
    }
}
