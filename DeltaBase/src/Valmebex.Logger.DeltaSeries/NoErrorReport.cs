/*
 * Event report that stands for the absence of an error, with category "No Error" and an empty
 * report string.
 */
namespace Valmebex.Logger.DeltaSeries
{
    public class NoErrorReport : EventReport
    {
        public NoErrorReport()
        {
        }

        protected override string GetCategoryName()
        {
            return "No Error";
        }

        protected override string GenerateReportString()
        {
            return "";
        }
    }
}
