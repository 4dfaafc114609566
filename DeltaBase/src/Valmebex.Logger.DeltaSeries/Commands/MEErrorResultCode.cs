/*
 * Result code named "CME ERROR" with one string field for the message. The parameterless
 * constructor uses "+" as both the send and the receive prefix.
 */
using System;
using Valmebex.Logger.DeltaSeries.Fields;
using Valmebex.Logger.DeltaSeries.ErrorReporting;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	public class MEErrorResultCode : DeltaCommand
	{
		#region Constructors
        private const string PREFIX			= "+";
        private const string COMMAND_NAME = "CME ERROR";

        public FieldString Message { get { return (FieldString)Fields[0]; } }

        public MEErrorResultCode()
            : this(PREFIX, PREFIX)
        {
        }

        public MEErrorResultCode(string strSendPrefix, string strReceivePrefix)
            : base(COMMAND_NAME, strSendPrefix, strReceivePrefix)
        {
            Fields.Add(new FieldString());
        }


        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            // Every colon in the text becomes an equals sign before the base parse, including any
            // inside the message. A response written as name: value is therefore read as
            // name=value.
            strCommand = strCommand.Replace(":", "=");
            return base.OnParse(strCommand, out error);
        }
		#endregion
	}
}
