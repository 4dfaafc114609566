/*
 * Exposes the logger's LOG command as five fields: start date, start time, end date, end time and
 * a minimum byte count before purging. LoggingStart and LoggingEnd join a date field and a time
 * field into one DateTime and split it back on set. A ValueChanged handler raises their change
 * notifications when any of the four date/time fields changes. Turning CyclicLogging on backs up
 * the end date, end time and purge threshold and overwrites them with fixed values, and turning it
 * off restores them. After each parse, the cyclic flag is worked out again from the parsed end
 * date, end time and threshold.
 */
using System;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Command for getting/setting logging control
    /// </summary>    
    public class LoggingControl : DeltaCommand
    {
        public static readonly DateTime MAX_DATE = new DateTime(2099, 12, 31, 23, 59, 59);

        private DateTime m_TempStart = DateTime.MinValue; // Used for transient loging //
        private DateTime m_TempEnd = DateTime.MaxValue; // Used for transient loging //
        
        private bool m_NeedsDateCoerce = false;
        #region Cyclic Logging Properties / Methods

        private bool m_CyclicLogging;

        public bool CyclicLogging
        {
            get { return m_CyclicLogging; }
            set 
            { 
                // The backing field is stored before SetCyclicLogging runs, and the notification
                // is raised after it, so listeners see the flag and the rewritten fields together.
                m_CyclicLogging = value;
                SetCyclicLogging(value);
                NotifyPropertyChanged("CyclicLogging");
            }
        }

        private bool m_UseMaximumDates = false;

        /// <summary>
        /// When enabled, each of the three fields pushes its current value before being
        /// overwritten. The end time becomes 23:59 and the threshold becomes 1048576 bytes (1024 ×
        /// 1024). Both of these pass the test in SetCyclicLoggingFromParse.
        /// </summary>
        private void SetCyclicLogging(bool value)
        {
            if (value)
            {
                EndDate.PushBackup();
                EndDate.Value = new DateTime(2099, 12, 31);

                EndTime.PushBackup();
                EndTime.Value = new DateTime(1, 1, 1, 23, 59, 00);

                MinBytesBeforePurge.PushBackup();
                MinBytesBeforePurge.Value = 1048576;
            }
            else
            {
                // Each field is restored only when its TryPopBackup succeeds; otherwise it keeps
                // its current value.
                object result;
                if (EndDate.TryPopBackup(out result))
                {
                    EndDate.Value = (DateTime)result;
                }

                if (EndTime.TryPopBackup(out result))
                {
                    EndTime.Value = (DateTime)result;
                }

                if (MinBytesBeforePurge.TryPopBackup(out result))
                {
                    // The popped object is unboxed straight to uint, so the backup must hold a
                    // uint.
                    MinBytesBeforePurge.Value = (uint)result;
                }
            }
        }

        /// <summary>
        /// Writes m_CyclicLogging directly rather than the property, so no backups are pushed or
        /// popped during a parse. The flag is decided only when the end date equals 2099-12-31 with
        /// a zero time part. In that case it becomes true when the end time is 23:59 (seconds
        /// ignored) and the threshold is non-zero, and false otherwise. For any other end date the
        /// flag and the notification are left as they were.
        /// </summary>
        private void SetCyclicLoggingFromParse()
        {
            //set cyclic mode to be true if its correct
            if (EndDate.Value == new DateTime(2099, 12, 31))
            {
                if ((EndTime.Value.Hour == 23)
                    && (EndTime.Value.Minute == 59)
                    && (MinBytesBeforePurge.Value != 0))
                {
                    m_CyclicLogging = true;
                }
                else
                {
                    m_CyclicLogging = false;
                }

                NotifyPropertyChanged("CyclicLogging");
            }
        }

        #endregion

        #region Date / Time Properties

        /// <summary>
        /// Convenience property to get when logging ends as a date time
        /// Not a command field, therefore not in the command fields connection
        /// </summary>
        public DateTime LoggingEnd
        {
            // Takes year, month and day from EndDate and hour, minute and second from EndTime. For
            // example, 2099-12-31 with 23:59:00 gives 2099-12-31 23:59:00. Any milliseconds are
            // dropped.
            get { return new DateTime(EndDate.Value.Year, EndDate.Value.Month, EndDate.Value.Day, EndTime.Value.Hour, EndTime.Value.Minute, EndTime.Value.Second); }
            // Splits the value: the date part goes to EndDate at midnight, and the time goes to
            // EndTime on 0001-01-01 with milliseconds dropped.
            set { EndDate.Value = new DateTime(value.Year, value.Month, value.Day);
                    EndTime.Value = new DateTime(1, 1, 1, value.Hour, value.Minute, value.Second);
                    NotifyPropertyChanged("LoggingEnd");
            }
        }

        /// <summary>
        /// Convenience property to get when logging starts as a datetime
        /// Not a command field, therefore not in the command fields connection
        /// </summary>
        public DateTime LoggingStart
        {
            get { return new DateTime(StartDate.Value.Year, StartDate.Value.Month, StartDate.Value.Day, StartTime.Value.Hour, StartTime.Value.Minute, StartTime.Value.Second); }
            // Same split as LoggingEnd, writing StartDate and StartTime.
            set { StartDate.Value = new DateTime(value.Year, value.Month, value.Day);
                    StartTime.Value = new DateTime(1, 1, 1, value.Hour, value.Minute, value.Second);
                    NotifyPropertyChanged("LoggingStart");
            }
        }

        /// <summary>
        /// Start Date
        /// </summary>
        public FieldDateTime StartDate
        {
            // The indexes used by these properties follow the order of Fields.Add in the
            // constructor.
            get { return Fields[0] as FieldDateTime; }
        }

        /// <summary>
        /// Start Time
        /// </summary>
        public FieldDateTime StartTime
        {
            get { return Fields[1] as FieldDateTime; }
        }

        /// <summary>
        /// End Date
        /// </summary>
        public FieldDateTime EndDate
        {
            get { return Fields[2] as FieldDateTime; }
        }

        /// <summary>
        /// End Time
        /// </summary>
        public FieldDateTime EndTime
        {
            get { return Fields[3] as FieldDateTime; }
        }

        #endregion

        #region Minimum bytes before purge Property

        /// <summary>
        /// Minimum data that has been recorded before the unit will start purging data
        /// The logging will end when logging storage (RAM) is nearly full without this being set
        /// </summary>
        public FieldUInt32 MinBytesBeforePurge
        {
            get { return Fields[4] as FieldUInt32; }
        }

        #endregion

        public LoggingControl(string strSendPrefix, string strReceivePrefix)
            : base("LOG", strSendPrefix, strReceivePrefix)
        {
            // This order fixes the indexes: 0 start date, 1 start time, 2 end date, 3 end time, 4
            // purge threshold. Inserting a field here shifts every property.
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.Date));
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.ShortTime));
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.Date));
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.ShortTime));
            Fields.Add(new FieldUInt32());

            // Handlers are attached only after all fields are added, because the properties index
            // into Fields.
            StartDate.ValueChanged += new Field<DateTime>.ValueChangedDelegate(Date_ValueChanged);
            EndDate.ValueChanged += new Field<DateTime>.ValueChangedDelegate(Date_ValueChanged);
            StartTime.ValueChanged += new Field<DateTime>.ValueChangedDelegate(Date_ValueChanged);
            EndTime.ValueChanged += new Field<DateTime>.ValueChangedDelegate(Date_ValueChanged);
        }

        /// <summary>
        /// Maps the changed field to the combined property it feeds, so a start field raises
        /// LoggingStart and an end field raises LoggingEnd.
        /// </summary>
        void Date_ValueChanged(object sender, ValueChangedEventsArgs<DateTime> e)
        {
            if ((e.Field == StartDate) || (e.Field == StartTime))
                NotifyPropertyChanged("LoggingStart");

            if ((e.Field == EndDate) || (e.Field == EndTime))
                NotifyPropertyChanged("LoggingEnd");
        }

        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            // The base parse runs first so the fields hold the reply's values before cyclic mode
            // is re-derived. The re-derive step runs even when the parse reports failure.
            bool result = base.OnParse(strCommand, out error);
            SetCyclicLoggingFromParse();
            return result;
        }
    }
}
