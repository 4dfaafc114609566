/*
 * Command "SMSC" holding five string fields, each starting empty and read back by position: three
 * host numbers, then two alarm numbers.
 */
using DalleRex.CommonLib;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	/// <summary>
	/// Sends the settings to configure the SMS operations.
	/// </summary>
	public class SMSConfiguration:DeltaCommand
	{
		bool m_UsesXMS = false;

		public Fields.FieldString HostNumber1
		{
			get	{ return (Fields.FieldString)Fields[0];	}
		}
		public Fields.FieldString HostNumber2
		{
			get { return (Fields.FieldString)Fields[1]; }
		}
		public Fields.FieldString HostNumber3
		{
			get { return (Fields.FieldString)Fields[2]; }
		}
		public Fields.FieldString AlarmNumber1
		{
			get	{ return (Fields.FieldString)Fields[3];	}
		}
		public Fields.FieldString AlarmNumber2
		{
			get	{ return (Fields.FieldString)Fields[4];	}
		}

		
	
		public SMSConfiguration(string strSendPrefix, string strReceivePrefix)
			: base("SMSC", strSendPrefix, strReceivePrefix)
		{
			// The order of these Adds fixes the indexes the properties use. Inserting a field
			// shifts every later index.
			Fields.Add(new Fields.FieldString(string.Empty));
			Fields.Add(new Fields.FieldString(string.Empty));

			Fields.Add(new Fields.FieldString(string.Empty));
			Fields.Add(new Fields.FieldString(string.Empty));
			Fields.Add(new Fields.FieldString(string.Empty));
		}
	}
}
