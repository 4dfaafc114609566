/*
 * Command "TSU" whose single string field is filled from TransmitType and PhoneNumber just before
 * formatting.
 */
using DalleRex.CommonLib;
using System;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	public class TransmitSetUp:DeltaCommand
	{
		public CommunicationMethod TransmitType { get; set; }

		public string PhoneNumber { get; set; }

		public TransmitSetUp():base("TSU", "#", "d")
		{
			Fields.Add(new Fields.FieldString());
		}

		public override string ToString(CommandFormat format)
		{
			// Auto and Local throw NotSupportedException. SMS with phone 123 gives "sms:123", and
			// SMS with no phone gives "sms". FTP gives "ftp". Any other value leaves the field as
			// it was.
			switch (TransmitType)
			{
				case CommunicationMethod.Auto:
				case CommunicationMethod.Local:
					throw new NotSupportedException("Communications type not supported.");
				case CommunicationMethod.SMS:
					(Fields[0] as Fields.FieldString).Value = "sms";
					if(!String.IsNullOrEmpty(PhoneNumber))
					{
						(Fields[0] as Fields.FieldString).Value += ":" + PhoneNumber.ToString();
					}
					break;
				case CommunicationMethod.FTP:
					(Fields[0] as Fields.FieldString).Value = "ftp";
					break;
			}
			return base.ToString(format);
		}
	}
}
