/*
 * Builds the TRO command for one numbered control output, carrying two flags and a trigger time.
 */
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class TriggerControlOutput : NumberedCommand
    {
		#region Public Properties

        public FieldFlag ImmediateFlag
        {
            get { return (FieldFlag)base.Fields[0]; }
        }

        public FieldFlag TimeOfDayFlag
        {
            get { return (FieldFlag)base.Fields[1]; }
        }

        public FieldDateTime TimeToTrigger
        {
            get { return (FieldDateTime)base.Fields[2]; }
        }

		#endregion

		#region Constructor

        public TriggerControlOutput(int controlOutputNumber)
			: base("TRO", controlOutputNumber)
        {
            // Added in the order the properties index them: the immediate flag at 0, the
            // time-of-day flag at 1, and the trigger time, shown as short time, at 2.
            Fields.Add(new FieldFlag());
            Fields.Add(new FieldFlag());
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.ShortTime));
        }

		#endregion
	}
}
