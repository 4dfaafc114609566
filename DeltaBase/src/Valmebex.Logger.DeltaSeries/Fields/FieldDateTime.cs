/*
 * A date or time-of-day field that writes and reads its DateTime with one fixed pattern, chosen by
 * the DisplayType given at construction. Both directions use a shared copy of the invariant
 * culture whose two-digit-year window is moved to end at 2099.
 */
using System;
using System.Globalization;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// A date (dd/MM/yy) or a time of day (HH:mm:ss or HH:mm). Times are held on 01/01/0001;
    /// two-digit years are 2000 to 2099.
    /// </summary>
    public class FieldDateTime : Field<DateTime>
    {
        public enum DisplayType
        {
            Date,
            LongTime,
            ShortTime
        }

        /// <summary>
        /// This is built once for all instances; cloning is needed because InvariantCulture itself
        /// is read-only and cannot take a new TwoDigitYearMax.
        /// </summary>
        private static readonly CultureInfo m_Culture = CreateCulture();
        private readonly DisplayType m_DisplayType;

        public FieldDateTime(DisplayType displayType)
            : this(DateTime.MinValue, displayType)
        {
        }

        public FieldDateTime(DateTime value, DisplayType displayType)
        {
            m_DisplayType = displayType;
            // With the default DateTime.MinValue the setter sees no change and raises nothing, and
            // AcceptChanges then makes the start value the original.
            Value = value;
            AcceptChanges();
        }

        private string Format
        {
            get
            {
                switch (m_DisplayType)
                {
                    case DisplayType.Date:
                        return "dd/MM/yy";
                    case DisplayType.LongTime:
                        return "HH:mm:ss";
                    default:
                        return "HH:mm";
                }
            }
        }

        protected override string OnToString()
        {
            return Value.ToString(Format, m_Culture);
        }

        protected override bool OnParse(string strField)
        {
            DateTime val;
            // Trim allows surrounding spaces. NoCurrentDateDefault puts a parsed time on
            // 01/01/0001 instead of today, so "14:30" in ShortTime gives 0001-01-01 14:30.
            if (DateTime.TryParseExact(strField.Trim(), Format, m_Culture, DateTimeStyles.NoCurrentDateDefault, out val))
            {
                Value = val;
                return true;
            }
            return false;
        }

        private static CultureInfo CreateCulture()
        {
            CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // With the window ending at 2099, "yy" values 00 to 99 map to 2000 to 2099, so
            // "07/03/25" parses as 7 March 2025.
            culture.DateTimeFormat.Calendar.TwoDigitYearMax = 2099;
            return culture;
        }
    }
}
