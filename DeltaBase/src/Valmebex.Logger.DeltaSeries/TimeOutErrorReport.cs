/*
 * Event report for a command that got no answer in time. It keeps the sent command, which
 * SentCommand can replace, and uses localized timeout text for both the category and the report.
 */
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries
{
    public class TimeOutErrorReport : EventReport
    {
        DeltaCommand m_SentCommand;

        public DeltaCommand SentCommand
        {
            get { return m_SentCommand; }
            set { m_SentCommand = value; }
        }        
        
        public TimeOutErrorReport(DeltaCommand sentCommand)
            : base()
        {
            m_SentCommand = sentCommand;
        }

        protected override string GenerateReportString()
        {
            // The command is the single format argument, so its parameterless ToString fills the
            // placeholder, and a null command leaves it empty.
            return string.Format(Resources.String_ErrorDesc_Timeout, SentCommand);
        }

        protected override string GetCategoryName()
        {
                return Resources.String_ErrorType_Timeout;
        }
    }
}
