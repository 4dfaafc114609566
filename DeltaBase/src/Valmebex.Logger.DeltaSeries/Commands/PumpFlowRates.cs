/*
 * Models the PFR command as sixteen positional float fields, sent with prefix # and answered with
 * prefix d, and limited through IVersionLimited to loggers from a minimum version. Each accessor
 * casts a fixed position in Fields to FieldFloat.
 */
using System.Diagnostics.CodeAnalysis;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Class for the "Pump Flow Rates" Command
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class PumpFlowRates : DeltaCommand, IVersionLimited
    {
        #region Properties
        // Field accessors
        public FieldFloat D1A { get { return (FieldFloat)Fields[1]; } }
        /// <summary>
        /// Accessors run from index 1 to 15; the float at index 0 is added by the constructor but
        /// has no accessor.
        /// </summary>
        public FieldFloat D1B { get { return (FieldFloat)Fields[2]; } }
        public FieldFloat D1A_D1B { get { return (FieldFloat)Fields[3]; } }
        public FieldFloat D2A { get { return (FieldFloat)Fields[4]; } }
        public FieldFloat D1A_D2A { get { return (FieldFloat)Fields[5]; } }
        public FieldFloat D1B_D2A { get { return (FieldFloat)Fields[6]; } }
        public FieldFloat D1A_D1B_D2A { get { return (FieldFloat)Fields[7]; } }
        public FieldFloat D2B { get { return (FieldFloat)Fields[8]; } }
        public FieldFloat D2B_D1A { get { return (FieldFloat)Fields[9]; } }
        public FieldFloat D2B_D1B { get { return (FieldFloat)Fields[10]; } }
        public FieldFloat D2B_D1B_D1A { get { return (FieldFloat)Fields[11]; } }
        public FieldFloat D2B_D2A { get { return (FieldFloat)Fields[12]; } }
        public FieldFloat D2B_D2A_D1A { get { return (FieldFloat)Fields[13]; } }
        public FieldFloat D2B_D2A_D1B { get { return (FieldFloat)Fields[14]; } }
        /// <summary>
        /// Index 15 is the last position the constructor creates.
        /// </summary>
        public FieldFloat D2B_D2A_D1B_D1A { get { return (FieldFloat)Fields[15]; } }
        #endregion

        #region Private Fields
        /// <summary>
        /// Only a minimum version is set; no maximum is configured.
        /// </summary>
        private VersionInformation m_VersionInfo = new VersionInformation
        {
            HasMin = true,
            MinVersion = DeltaLoggerConstants.WASTE_WATER_VERSION
        };
        #endregion

        /// <summary>
        /// Pump Flow Rates Constructor
        /// </summary>
        public PumpFlowRates()
            :
            base(
            "PFR",
            "#",
            "d"
            )
        {
            // Setup fields
            Fields.Add(new FieldFloat());
            // Together with the add above, sixteen floats fill indices 0 to 15; the count must
            // stay at least sixteen, or reading the highest accessors fails.
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
        }

        public VersionInformation VersionInformation
        {
            // Returns one shared instance per command, so a caller's change to it alters this
            // command's limits.
            get { return m_VersionInfo; }
        }
    }
}
