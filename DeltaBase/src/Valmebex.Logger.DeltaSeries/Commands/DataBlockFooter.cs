using System;
using Valmebex.Logger.DeltaSeries.Fields;
using DalleRex.CommonData;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Represents footer of data blocks, which contain summary informations like min, max, and total value of channels.
    /// </summary>
    public class DataBlockFooter : DeltaCommand
    {
        /// <summary>
        /// Creates a new instance of the type <see cref="DataBlockFooter"/>
        /// </summary>
        public DataBlockFooter()
            : base("*", "", "")
        {
            // Layout is min time, min value, max time, max value, totaliser, units. The getters
            // cast by index, so reordering these throws InvalidCastException. MinTime and MaxTime
            // keep only the time of day and drop the date.
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.LongTime));
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.LongTime));
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldLong());
            // TotalUnits casts this field's Unit to DataUnitsEnum.
            Fields.Add(new FieldTotaliserUnits(0));
        }

        /// <summary>
        /// Gets the min time.
        /// </summary>
        public TimeSpan MinTime { get { return ((FieldDateTime)Fields[0]).Value.TimeOfDay; } }

        /// <summary>
        /// Gets the min value of the channel.
        /// </summary>
        public float MinValue { get { return ((FieldFloat)Fields[1]).Value; } }

        /// <summary>
        /// Gets the max time of the channel.
        /// </summary>
        public TimeSpan MaxTime { get { return ((FieldDateTime)Fields[2]).Value.TimeOfDay; } }

        /// <summary>
        /// Gets the max value of the channel.
        /// </summary>
        public float MaxValue { get { return ((FieldFloat)Fields[3]).Value; } }

        /// <summary>
        /// Gets the totaliser value of the block
        /// </summary>
        public long Totaliser { get { return ((FieldLong)Fields[4]).Value; } }

        /// <summary>
        /// Gets the total units.
        /// </summary>
        public DataUnitsEnum TotalUnits { get { return (DataUnitsEnum)((FieldTotaliserUnits)Fields[5]).Value.Unit; } }
    }
}
