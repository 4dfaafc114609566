using System.Diagnostics.CodeAnalysis;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// This class implements the Analogue To Digital Values Command
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AnalogueToDigitalValues : NumberedCommand
    {
        #region Properties
        /// <summary>
        /// First ADC value field
        /// </summary>
        public FieldInt16 ADC1 { get { return (FieldInt16)Fields[0]; } }
        /// <summary>
        /// Second ADC value field
        /// </summary>
        public FieldInt16 ADC2 { get { return (FieldInt16)Fields[1]; } }
        #endregion
        #region Constructors
        /// <summary>
        /// AnalogueToDigitalValues Constructor
        /// </summary>
        /// <param name="channelnumber">The channel number (zero based)</param>
        /// <param name="strSendPrefix">The command prefix (normally #)</param>
        /// <param name="strReceivePrefix">The response prefix (normally d)</param>
        public AnalogueToDigitalValues(int channelnumber, string strSendPrefix, string strReceivePrefix)
            : base("ACC", channelnumber)
        {
            // ADC1 and ADC2 read Fields[0] and Fields[1] by position and cast to FieldInt16. These
            // two must stay the first fields added and keep that type.
            Fields.Add(new FieldInt16());
            Fields.Add(new FieldInt16());
        }
        #endregion
    }
}
