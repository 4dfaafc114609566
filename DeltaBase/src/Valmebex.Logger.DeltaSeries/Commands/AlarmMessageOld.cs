/*
 * Lays out the positional fields of the old alarm message: a date, a time, four strings, two or
 * three floats and a closing string.
 */
using Valmebex.Logger.DeltaSeries.Fields;
using System.Diagnostics.CodeAnalysis;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// This class implements the old format Alarm Message Command
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class AlarmMessageOld : DeltaCommand
    {
        #region Construction
        /// <summary>
        /// AlarmMessage Constructor
        /// </summary>
        /// <param name="alarmClear">The name of the command</param>
        public AlarmMessageOld(string alarmClear)
            :
                    base(alarmClear,
                    "#",
                    "d"
                    )
        {
            // The order of these adds fixes each field's position in the message.
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.Date));
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.LongTime));
            Fields.Add(new FieldString());
            Fields.Add(new FieldString());
            Fields.Add(new FieldString());
            Fields.Add(new FieldString());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            // An extra float sits before the last string only when the command name is exactly
            // "ALMCLR" (case-sensitive), giving ten fields instead of nine.
            if (alarmClear.Equals("ALMCLR"))
                Fields.Add(new FieldFloat());
            Fields.Add(new FieldString());
        }
        #endregion
    }
}
