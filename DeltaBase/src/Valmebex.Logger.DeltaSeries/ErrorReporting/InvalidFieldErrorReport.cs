/*
 * Error report whose text is Reason and whose category is a resource format string filled with
 * PropertyName.
 */
using DalleRex.CommonLib;

namespace Valmebex.Logger.DeltaSeries.ErrorReporting
{
	public class InvalidFieldErrorReport:EventReport
	{
		public string PropertyName { get; private set; }

		public string Reason { get; private set; }

		protected override string GenerateReportString()
		{
			return Reason;
		}

		protected override string GetCategoryName()
		{
			return string.Format(Resources.String_ErrorType_ValueInvalid, PropertyName);
		}
	}
}
