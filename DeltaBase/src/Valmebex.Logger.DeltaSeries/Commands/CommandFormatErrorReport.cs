using System;
using Microsoft.Win32;

namespace Valmebex.Logger.DeltaSeries.Commands
{        
    /// <summary>
    /// Provides an error report for when a command is parsed.
    /// </summary>
    public abstract class CommandFormatErrorReport : EventReport
    {
        /// <summary>
        /// The raw reply line as received; null in ValidCommandReport.
        /// </summary>
        private string m_Response;

        

        /// <summary>
        /// Gets the command invoking this error.
        /// </summary>
        public DeltaCommand AssociatedCommand { get; private set; }

        /// <summary>
        /// Initialize a new instance of the CommandFormatErrorReport class.
        /// </summary>
        /// <param name="responseCommand"></param>
        /// <param name="associatedCommand"></param>
        protected CommandFormatErrorReport(string responseCommand, DeltaCommand associatedCommand) : base()
        {
            m_Response = responseCommand;
            // Null only for ValidCommandReport among the reports here; a report whose
            // GetDescription reads AssociatedCommand needs it set.
            AssociatedCommand = associatedCommand;            
        }        

        protected override string GenerateReportString()
        {
            // The description is format argument 0 and the raw reply is argument 1 of the resource
            // text.
            return String.Format(Resources.String_CommandFormatError_AdditionalInfo, GetDescription(), m_Response);
        }

        protected abstract String GetDescription();
    }

    /// <summary>
    /// Contains information about a command that did not result in any error.
    /// </summary>
    public class ValidCommandReport : CommandFormatErrorReport
    {
        /// <summary>
        /// Initialize a new instance of the ValidCommandReport class.
        /// </summary>
        public ValidCommandReport() : base(null, null)
        {

        }

        /// <summary>
        /// DeltaCommand.OnParse returns this report on success, so callers get a report there
        /// rather than null.
        /// </summary>
        protected override string GetCategoryName()
        {
            return "<NO ERROR>";
        }

        protected override string GetDescription()
        {
            return "";
        }

        /// <summary>
        /// Overridden so the null reply and null command are never passed to the resource format.
        /// </summary>
        protected override string  GenerateReportString()
        {
 	        return "<NO ERROR>";
        }
    }

    /// <summary>
    /// Provides a command usage error report for parameter count errors in a command.
    /// </summary>
    public class ParameterCountErrorReport : CommandFormatErrorReport
    {
        private int m_NumReceived;
        /// <summary>
        /// Both counts are taken after one trailing empty field has been dropped; e.g. "dECHO=1,2"
        /// for a one-field command gives 2 received and 1 expected.
        /// </summary>
        private int m_NumExpected;

        /// <summary>
        /// Gets the number of parameters that were received when this error has occurred.
        /// </summary>
        public Int32 NumberReceived
        {
            get
            {
                return m_NumReceived;
            }
        }

        /// <summary>
        /// Gets the number of parameters that were expected when this error occurred.
        /// </summary>
        public Int32 NumberExpected
        {
            get
            {
                return m_NumExpected;
            }
        }

        /// <summary>
        /// Initialize a new instance of the ParameterCountErrorReport class.
        /// </summary>
        /// <param name="responseCommand"></param>
        /// <param name="associatedCommand"></param>
        /// <param name="numReceived"></param>
        /// <param name="numExpected"></param>
        public ParameterCountErrorReport(string responseCommand, DeltaCommand associatedCommand, int numReceived, int numExpected)
            : base(responseCommand, associatedCommand)
        {
            m_NumExpected = numExpected;
            m_NumReceived = numReceived;
        }

        protected override String GetDescription()
        {            
            // The format arguments are the command name, then expected, then received.
            return String.Format(Resources.String_ErrorDesc_ParameterCountInvalid, AssociatedCommand.CommandPrefix, m_NumExpected, m_NumReceived);
        }

        protected override String GetCategoryName()
        {
            return Resources.String_ErrorType_ParameterCountInvalid;            
        }
    }

    /// <summary>
    /// Provides an error report for when a parameter in the command was incorrect.
    /// </summary>
    public class InvalidParameterErrorReport : CommandFormatErrorReport
    {
        /// <summary>
        /// Zero-based position among the reply's fields; Extras passes -1 when the line matches
        /// neither of its file commands.
        /// </summary>
        private int m_ParameterIndex;

        /// <summary>
        /// Gets the zero indexed parameter of the error.
        /// </summary>
        public int ParameterIndex
        {
            get
            {
                return m_ParameterIndex;
            }
        }

        /// <summary>
        /// Initialize a new instance of the InvalidParameterErrorReport class.
        /// </summary>
        /// <param name="responseCommand">The command that generated the error.</param>
        /// <param name="associatedCommand">The logger command associated with the response command.</param>
        public InvalidParameterErrorReport(string responseCommand, DeltaCommand associatedCommand, int parameterIndex) : base(responseCommand, associatedCommand)
        {
            m_ParameterIndex = parameterIndex;
        }

        protected override string GetDescription()
        {
            return String.Format(Resources.String_ErrorDesc_InvalidParameter, m_ParameterIndex);
        }

        protected override string GetCategoryName()
        {
            return Resources.String_ErrorType_InvalidParameter;
        }
    }

    /// <summary>
    /// Provides an error report for when the prefix of a command was incorrect.
    /// </summary>
    public class WrongPrefixErrorReport : CommandFormatErrorReport
    {
        /// <summary>
        /// Initializes an instance of the WrongPrefixErrorReport class.
        /// </summary>
        /// <param name="responseCommand"></param>
        public WrongPrefixErrorReport(string responseCommand, DeltaCommand associatedCommand)
            : base(responseCommand, associatedCommand)
        {

        }

        /// <summary>
        /// This description takes no format arguments, so neither the reply nor the command appears
        /// in it.
        /// </summary>
        protected override string GetDescription()
        {
            return Resources.String_ErrorDesc_WrongPrefix;
        }

        protected override string GetCategoryName()
        {
            return Resources.String_ErrorType_WrongPrefix;
        }
    }

    /// <summary>
    /// Provides an error report for when the command was scrambled in the transmission.
    /// </summary>
    public class InvalidFormatErrorReport : CommandFormatErrorReport
    {
        /// <summary>
        /// Initialize an instance of the InvalidFormatErrorReport class.
        /// </summary>
        /// <param name="responseCommand"></param>
        public InvalidFormatErrorReport(string responseCommand, DeltaCommand associatedCommand) : base(responseCommand, associatedCommand)
        {

        }

        protected override string GetDescription()
        {
            // Created when parsing throws, e.g. on a null line or a field parser that throws.
            return String.Format(Resources.String_ErrorDesc_CommandFormat, AssociatedCommand.CommandPrefix);
        }

        protected override string GetCategoryName()
        {
            return Resources.String_ErrorType_CommandFormat;
        }
    }
}
