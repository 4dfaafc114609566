using System;

namespace Valmebex.Logger.DeltaSeries.Firmware
{
    /// <summary>
    /// Enum to define the firmware flavour used in P790 / P860
    /// </summary>
    public enum LoggerFirmwareType
    {
        /// <summary>
        /// The firmware used on P320C / P360i / P360C / P420 units
        /// </summary>
        PrimeLog = 0,

        /// <summary>
        /// The firmware used on P790 / P860 units
        /// </summary>
        XiLog = 1,
    }
}
