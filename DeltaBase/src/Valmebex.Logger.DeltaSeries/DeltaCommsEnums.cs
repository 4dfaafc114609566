using System;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Enum to tell Delta Comms layer what link to send data on
    /// </summary>
    public enum CommunicationMethod
    {
        /// <summary>
        /// Decide automatically
        /// </summary>
        Auto = 0,

        /// <summary>
        /// Link data over FTP
        /// </summary>
        FTP = 1,

        /// <summary>
        /// Link data over SMS
        /// </summary>
        SMS = 2,

        /// <summary>
        /// Link data over Local (USB / TCP/IP)
        /// </summary>
        Local = 3
    }
}
