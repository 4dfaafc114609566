/*
 * Wraps the CPOL preferred-operator entry as a command sent with the "AT+" prefix and answered
 * with a "+" prefix. It holds an index, a format number and an operator string. Parsing rewrites
 * colons in the reply to "=" before passing it to the shared parser.
 */
using System;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Command for getting and setting Prefered Network Operator
    /// </summary>
    public class PreferredOperator : DeltaCommand
    {
        //---------------------------------------------------------------------
        // Constants
        //---------------------------------------------------------------------
        private const string ROAM_COMMAND = "CPOL";
        private const string AT_COMMAND = "AT+";

        //---------------------------------------------------------------------
        // Properties
        //---------------------------------------------------------------------
        public FieldUInt16 Index
        {
            get { return Fields[0] as FieldUInt16; }
        }

        public FieldUInt16 Format
        {
            get { return Fields[1] as FieldUInt16; }
        }

        public FieldString Oper
        {
            get { return Fields[2] as FieldString; }
        }

        //---------------------------------------------------------------------
        // Constructor
        //---------------------------------------------------------------------
        public PreferredOperator()
            : base(ROAM_COMMAND, AT_COMMAND, "+")
        {
            // Fields are added in the order index 0, format 1, operator 2, and the properties read
            // those indexes.
            Fields.Add(new FieldUInt16());
            Fields.Add(new FieldUInt16());
            Fields.Add(new FieldString());
        }

        //---------------------------------------------------------------------
        // Methods
        //---------------------------------------------------------------------
        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            // Replace changes every colon, not only the first. For example, "+CPOL: 1,2" becomes
            // "+CPOL= 1,2", and a colon inside the operator text is changed too.
            strCommand = strCommand.Replace(":", "=");
            return base.OnParse(strCommand, out error);
        }
    }
}
