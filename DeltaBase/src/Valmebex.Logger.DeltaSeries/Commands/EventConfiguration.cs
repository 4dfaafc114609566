/*
 * Command "EC" for one channel, with three fields in fixed order: an event type, a float value and
 * a flag, read through index-based properties. All three use priority AlwaysNeverQuery, and the
 * command is marked non-volatile. Parsing also accepts a reply carrying a single parameter.
 */
using Valmebex.Logger.DeltaSeries.ErrorReporting;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	public class EventConfiguration : ChannelIndexCommand
	{
		public EventConfiguration(ChannelIndex channelIndex):base("EC", channelIndex)
		{
			Fields.Add(new Fields.FieldEventTypeEnum());
			Fields.Add(new Fields.FieldFloat());
			Fields.Add(new Fields.FieldFlag());
			// The properties read Fields by position, so these lines must come after the three
			// Adds.
			EventType.Priority = Valmebex.Logger.DeltaSeries.Fields.FieldPriority.AlwaysNeverQuery;
			EventValue.Priority = Valmebex.Logger.DeltaSeries.Fields.FieldPriority.AlwaysNeverQuery;
			IsActiveOnHigh.Priority = Valmebex.Logger.DeltaSeries.Fields.FieldPriority.AlwaysNeverQuery;
			IsVolatile = false;
			foreach (Fields.FieldBase item in Fields)
			{
				item.ValueChanging += new Fields.FieldBase.ValueChangingDelegate(item_ValueChanging);
			}
		}

		void item_ValueChanging(object sender, Fields.ValueChangingEventsArgs<object> e)
		{

		}

		public Fields.FieldEventTypeEnum EventType
		{
			get { return (Fields.FieldEventTypeEnum)Fields[0]; }
		}

		public Fields.FieldFloat EventValue
		{
			get { return (Fields.FieldFloat)Fields[1]; }
		}

		public Fields.FieldFlag IsActiveOnHigh
		{
			get { return (Fields.FieldFlag)Fields[2]; }
		}

		protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
		{
			bool retval = base.OnParse(strCommand, out error);
			// When the base parser reports a parameter count error with exactly one value
			// received, the error is replaced by a valid report and parsing succeeds. For example,
			// a reply with one parameter passes, while a reply with two is still reported as an
			// error.
			if (error is ParameterCountErrorReport)
			{
				ParameterCountErrorReport temp = error as ParameterCountErrorReport;
				if(temp.NumberReceived == 1)
				{
					error = new ValidCommandReport();
					return true;
				}
			}

			return retval;
		}
	}
}
