/*
 * Reports a response whose time interval is invalid, labels it as an invalid-value error and
 * echoes the raw response text.
 */
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries.ErrorReporting
{
	public class HeaderTimeIntervalErrorReport : CommandFormatErrorReport
	{
		private string m_Response;

		public HeaderTimeIntervalErrorReport(string responseCommand, DeltaCommand associatedCommand)
			: base(responseCommand, associatedCommand)
		{
			m_Response = responseCommand;
		}

		protected override string GetDescription()
		{
			return Resources.String_ErrorDesc_InvalidTimeInterval;
		}

		protected override string GetCategoryName()
		{
			return string.Format(Resources.String_ErrorType_ValueInvalid, Resources.String_TimeInterval);
		}

		protected override string GenerateReportString()
		{
			// Puts the stored response after the description, separated by one space, so the
			// report shows exactly what was received.
			return string.Format("{0} {1}", GetDescription(), m_Response);
		}
	}
}
