/*
 * Describes the CONTROL alarm command as four fields (date, time, site name and description) and
 * combines the first two into one timestamp.
 */
using System;

using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	public class ControlOutputAlarm : DeltaCommand
    {
		#region Public Properties

        /// <summary>
        /// Keeps Date.Value as it is and adds only the time-of-day part of Time.Value, so a Time of
        /// 14:30:05 moves a midnight date to 14:30:05 on that day.
        /// </summary>
        public DateTime Timestamp
        {
			get
            {
				DateTime timestamp = Date.Value;
				return timestamp.Add(Time.Value.TimeOfDay);
			}
		}
        
        public FieldDateTime Date
        {
            get { return (FieldDateTime)base.Fields[0]; }
        }
        
        public FieldDateTime Time
        {
            get { return (FieldDateTime)base.Fields[1]; }
        }

        public FieldString SiteName
        {
            get { return (FieldString)base.Fields[2]; }
        }
        
        public FieldString Description
        {
            get { return (FieldString)base.Fields[3]; }
        }

		#endregion

		#region Constructor

        public ControlOutputAlarm()
			: base("CONTROL", "#", "d")
        {
            // Order matters here: the properties read these fields by index 0 to 3.
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.Date));
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.LongTime));
            Fields.Add(new FieldString());
            Fields.Add(new FieldString());
        }

		#endregion
	}
}
