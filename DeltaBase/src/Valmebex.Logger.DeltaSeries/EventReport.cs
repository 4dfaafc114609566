using System;
using Microsoft.Win32;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Provides a report regarding a particular error.
    /// </summary>
    public abstract class EventReport
    {
        /// <summary>
        /// Gets the time stamp which reports when the error occurred.
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// Gets the error category.
        /// </summary>
        public String ErrorCategory
        {
            get
            {
                // Recomputed on every access and not cached.
                return GetCategoryName();
            }
        }

        /// <summary>
        /// Initialize a new instance of the EventReport class.
        /// </summary>
        public EventReport()
        {
            // Local time at construction, not the time the report is read.
            TimeStamp = DateTime.Now;
        }

        /// <summary>
        /// Gets the generated error report.
        /// </summary>
        public string ReportText 
        {
            get
            {
                // Regenerated on every access, so the text reflects the current state of the
                // subclass.
                return GenerateReportString();
            }
        }        

        /// <summary>
        /// Produce the error report string.
        /// </summary>
        /// <returns></returns>
        protected abstract String GenerateReportString();

        /// <summary>
        /// Gets the name associated with the category of this error.
        /// </summary>
        /// <returns></returns>
        protected abstract String GetCategoryName();
        
    }
}
