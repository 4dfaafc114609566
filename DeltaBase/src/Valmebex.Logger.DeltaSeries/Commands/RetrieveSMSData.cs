using System;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Command used to start downloading all SMS (Short Message) data
    /// </summary>
    public class RetrieveSMSData : DeltaCommand
    {     
        private const String prefix = "RSD";

        /// <summary>
        /// Gets a field containing the channel number of the SMS file
        /// Valid Channel: A,B,C,D,E,F,I,J
        /// </summary>
        public FieldString ChannelNumber { get { return (FieldString)this.Fields[0]; } }

        
        
        /// <summary>
        /// Gets a field to store the date of the SMS file
        /// </summary>
        public FieldDateTime Date{ get { return (FieldDateTime)this.Fields[1]; } }


        /// <summary>
        /// Gets a field to store the time that uniquely identifies just this SMS file
        /// </summary>
        public FieldDateTime Time { get { return (FieldDateTime)this.Fields[2]; } }


        /// <summary>
        /// Gets a field to indicate what mode will do. Choices are Send To Host or Send To a specified cell phone number
        /// </summary>
        public FieldSendToHost SendToHost { get { return (FieldSendToHost)this.Fields[3]; } }



        /// <summary>
        /// Encodes true as "H" (send to host) and false as "S". Value is assigned before the text
        /// is checked, so anything other than exactly "H" or "S", including lowercase or null,
        /// leaves Value false and returns false.
        /// </summary>
        public class FieldSendToHost : Field<Boolean>
        {
            protected override string OnToString()
            {
                if (this.Value == true)
                    return "H";
                else
                    return "S";
            }

            protected override bool OnParse(string strField)
            {
                String fieldString = strField;
                Value = "H".Equals(fieldString);
                if ("H".Equals(fieldString) || "S".Equals(fieldString))
                    return true;
                else
                    return false;

            }
        }

        /// <summary>
        /// Initializes a RetrieveSMSData Delta Command object
        /// </summary>
        /// <param name="channel">Valid channel letter choices are: A, B, C, D, E, F, I and J</param>
        public RetrieveSMSData(ChannelIndex channel, string strSendPrefix, string strReceivePrefix)
            :base(prefix, strSendPrefix, strReceivePrefix)
        {
            // The enum member's name, uppercased, becomes the channel letter in the command.
            String strChannel = channel.ToString();
            // All four fields have Always priority. Date uses the date display and Time the long
            // time display.
            this.Fields.Add(new FieldString(strChannel.ToUpper()) { Priority = FieldPriority.Always });
            this.Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.Date) { Priority = FieldPriority.Always });
            this.Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.LongTime) { Priority = FieldPriority.Always });
            this.Fields.Add(new FieldSendToHost() { Priority = FieldPriority.Always });
        }

        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            return base.OnParse(strCommand, out error);
        }


        public override string ToString(CommandFormat changesOnly)
        {
            return base.ToString(changesOnly);
        }
    }
}
