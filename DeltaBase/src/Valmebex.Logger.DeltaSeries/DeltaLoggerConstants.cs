/*
 * Shared values for the DeltaSeries family: the family name, a two-second command timeout, and the
 * "#" send and "d" response characters that several commands pass to their base. It also holds the
 * version thresholds named for waste water, high boost time and roaming.
 */
using System;

namespace Valmebex.Logger.DeltaSeries
{
    public class DeltaLoggerConstants
    {
        public const string LOGGER_FAMILY = "DeltaSeries";
        public static readonly TimeSpan COMMAND_TIMEOUT = new TimeSpan(0, 0, 2);
        public const string COMMAND_SEND_CHAR = "#";
        public const string COMMAND_RESPONSE_CHAR = "d";
        public static readonly Version WASTE_WATER_VERSION = new Version(3,6);
        public static readonly Version HIGH_BOOST_TIME_VERSION = new Version(3, 6);
        public static readonly Version ROAMING_VERSION = new Version(3, 3);

    }
}
