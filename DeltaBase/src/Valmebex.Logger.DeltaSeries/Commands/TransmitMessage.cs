using System.Linq;
using Valmebex.Logger.DeltaSeries.Fields;
using System.Diagnostics.CodeAnalysis;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Command for transmitting messages to and from the Delta units
    /// </summary>
    public class TransmitMessage : DeltaCommand
    {
        /// <summary>
        /// Phone number, RM-number
        /// </summary>
        public FieldString Destination
        {
            // Destination is Fields[0] and Message is Fields[1]. These must match the Add order in
            // the constructor.
            get { return Fields[0] as FieldString; }
        }

        /// <summary>
        /// Payload of message
        /// </summary>
        public FieldString Message
        {
            get { return Fields[1] as FieldString; }
        }

        /// <summary>
        /// Initalise the TransmitMessage Command
        /// </summary>
        /// <param name="strSendPrefix"></param>
        /// <param name="strReceivePrefix"></param>
        public TransmitMessage(string strSendPrefix, string strReceivePrefix)
            :base("MSG", strSendPrefix, strReceivePrefix)
        {
            // Both fields start empty and are sent in this order.
            Fields.Add(new FieldString());
            Fields.Add(new FieldString());
        }
    }
}
