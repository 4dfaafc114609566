using System;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The firmware versions that support a command or field.
    /// </summary>
    public class VersionInformation
    {
        /// <summary>
        /// Gets or sets whether there is a lowest supporting version.
        /// </summary>
        public bool HasMin { get; set; }

        /// <summary>
        /// Gets or sets the lowest firmware version that supports the command.
        /// </summary>
        public Version MinVersion { get; set; }
    }
}
