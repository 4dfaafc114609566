using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Responds to the REDRAM command by retrieving the current RAM values on the logger.
    /// </summary>
    public class RAMRead : DeltaCommand
    {
        /// <summary>
        /// The indexes 0 to 2 used by these properties match the order in which the constructor
        /// adds the fields.
        /// </summary>
        public FieldHex HexValue
        {
            get
            {
                return Fields[0] as FieldHex;
            }
        }

        public FieldUInt8 ByteCount
        {
            get
            {
                return Fields[1] as FieldUInt8;
            }
        }

        /// <summary>
        /// Only used by the logger when responding to this command.
        /// </summary>
        public FieldHex ResponseValue
        {
            get
            {
                return Fields[2] as FieldHex;
            }
        }

        public RAMRead(string strSendPrefix, string strReceivePrefix)
            : base("RAMR", strSendPrefix, strReceivePrefix)
        {
            this.Fields.Add(new FieldHex());
            this.Fields.Add(new FieldUInt8());
            // The third field is created even for a request, so index 2 exists before any response
            // is parsed.
            this.Fields.Add(new FieldHex());
        }
    }
}
