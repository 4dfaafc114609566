/*
 * Hex field whose integer value is exposed as a MessageTypeCode. The Value property hides the base
 * one and casts in both directions, so parsing and formatting stay those of the hex field.
 */
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries
{
    public class FieldSMSMessageType : FieldHex
    {
        public MessageTypeCode Value
        {
            get { return (MessageTypeCode)base.Value; }
            set { base.Value = (int)value; }
        }

        public FieldSMSMessageType() : base() {  }

        public FieldSMSMessageType(MessageTypeCode messageType) : base((int)messageType) {  }        
    }
}
