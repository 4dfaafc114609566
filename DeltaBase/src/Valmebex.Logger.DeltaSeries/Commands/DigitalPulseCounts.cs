using System.Diagnostics.CodeAnalysis;
using Valmebex.Logger.DeltaSeries.Fields;


namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// This class implements the Digital Pulse Counts Command
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DigitalPulseCounts : NumberedCommand
    {
        #region Properties
        /// <summary>
        /// Pulse count A field
        /// </summary>
        public FieldUInt16 PulseCountA { get { return (FieldUInt16)Fields[0]; } }
        /// <summary>
        /// Pulse count B field
        /// </summary>
        public FieldUInt16 PulseCountB { get { return (FieldUInt16)Fields[1]; } }
        #endregion

        #region Constructors
        /// <summary>
        /// DigitalPulseCounts Constructor
        /// </summary>
        /// <param name="channelnumber">The channel number (zero based)</param>
        public DigitalPulseCounts(int channelnumber)
            : base("DPC", channelnumber)
        {
            // PulseCountA and PulseCountB read Fields[0] and Fields[1] by position, so the adding
            // order decides which count is A. Both must stay FieldUInt16 to match the casts.
            Fields.Add(new FieldUInt16());
            Fields.Add(new FieldUInt16());
        }
        #endregion
    }
}
