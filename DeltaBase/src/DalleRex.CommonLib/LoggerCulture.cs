using System.Globalization;

namespace DalleRex.CommonLib
{
    /// <summary>
    /// The fixed culture in which loggers write and read numbers ('.' decimal separator, no grouping),
    /// whatever the culture of the machine.
    /// </summary>
    public class LoggerCulture
    {
        private static readonly LoggerCulture m_Instance = new LoggerCulture();

        /// <summary>
        /// Gets the single instance.
        /// </summary>
        public static LoggerCulture Instance
        {
            get { return m_Instance; }
        }

        /// <summary>
        /// Gets the number format of the logger.
        /// </summary>
        public NumberFormatInfo NumberFormat { get; private set; }

        private LoggerCulture()
        {
            // The invariant number format is read-only, so no caller can change the shared
            // instance.
            NumberFormat = CultureInfo.InvariantCulture.NumberFormat;
        }
    }
}
