using System;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The length of each <see cref="TimeInterval"/>.
    /// </summary>
    public static class TimeIntervalClass
    {
        /// <summary>
        /// Indexed by the TimeInterval value, so the order here must match that enum. Entries 0-24
        /// are whole seconds and 25-31 are fractions of a second.
        /// </summary>
        private static readonly double[] m_Seconds =
        {
            0, 1, 2, 3, 5, 10, 15, 20, 30,
            60, 120, 180, 300, 600, 900, 1200, 1800,
            3600, 7200, 10800, 14400, 21600, 28800, 43200, 86400,
            0.005, 0.01, 0.02, 0.05, 0.1, 0.2, 0.5
        };

        /// <summary>
        /// Gets the length of a time interval.
        /// </summary>
        public static TimeSpan ToTimeSpan(TimeInterval interval)
        {
            // Example: 60 s gives 600,000,000 ticks, and 0.005 s gives 50,000 ticks (5 ms). Index
            // 0 gives TimeSpan.Zero. A value past the table throws IndexOutOfRangeException.
            return TimeSpan.FromTicks((long)(m_Seconds[(int)interval] * TimeSpan.TicksPerSecond));
        }
    }
}
