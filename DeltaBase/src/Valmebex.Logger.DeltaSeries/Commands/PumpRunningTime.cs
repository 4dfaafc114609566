/*
 * Command "PRT" with fixed prefixes "#" and "d" that reads hours and minutes for the pairs D1a,
 * D1b, D2a and D2b. They are stored as eight alternating fields: hours as UInt32, minutes as
 * UInt8. Each running-time property combines one pair into a TimeSpan, and GetValue picks a pair
 * by channel 1 or 2 and subchannel A or B. Through IVersionLimited it reports WASTE_WATER_VERSION
 * as the minimum version.
 */
using DalleRex.CommonLib;
using System;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	public class PumpRunningTime:DeltaCommand, IVersionLimited
	{
		public TimeSpan D1aRunningTime
		{
			// Hours above 23 carry into days: 30 hours and 15 minutes gives 1.06:15:00.
			// Convert.ToInt32 throws OverflowException for hours above int.MaxValue.
			get { return new TimeSpan(Convert.ToInt32(D1a_Hours.Value), Convert.ToInt32(D1a_Minutes.Value), 0); }
		}

		public TimeSpan D1bRunningTime
		{
			get { return new TimeSpan(Convert.ToInt32(D1b_Hours.Value), Convert.ToInt32(D1b_Minutes.Value), 0); }
		}

		public TimeSpan D2aRunningTime
		{
			get { return new TimeSpan(Convert.ToInt32(D2a_Hours.Value), Convert.ToInt32(D2a_Minutes.Value), 0); }
		}

		public TimeSpan D2bRunningTime
		{
			get { return new TimeSpan(Convert.ToInt32(D2b_Hours.Value), Convert.ToInt32(D2b_Minutes.Value), 0); }
		}


		public Fields.FieldUInt32 D1a_Hours
		{
			get { return (Fields.FieldUInt32)Fields[0]; }
		}

		public Fields.FieldUInt8 D1a_Minutes
		{
			get { return (Fields.FieldUInt8)Fields[1]; }
		}

		public Fields.FieldUInt32 D1b_Hours
		{
			get { return (Fields.FieldUInt32)Fields[2]; }
		}

		public Fields.FieldUInt8 D1b_Minutes
		{
			get { return (Fields.FieldUInt8)Fields[3]; }
		}

		public Fields.FieldUInt32 D2a_Hours
		{
			get { return (Fields.FieldUInt32)Fields[4]; }
		}

		public Fields.FieldUInt8 D2a_Minutes
		{
			get { return (Fields.FieldUInt8)Fields[5]; }
		}

		public Fields.FieldUInt32 D2b_Hours
		{
			get { return (Fields.FieldUInt32)Fields[6]; }
		}

		public Fields.FieldUInt8 D2b_Minutes
		{
			get { return (Fields.FieldUInt8)Fields[7]; }
		}

        /// <summary>
        /// HasMin marks MinVersion as a lower bound.
        /// </summary>
        private VersionInformation m_VersionInfo = new VersionInformation() { MinVersion = DeltaLoggerConstants.WASTE_WATER_VERSION, HasMin = true };

		public PumpRunningTime()
			: base("PRT", "#", "d")
		{
			Fields.Add(new Fields.FieldUInt32());
			Fields.Add(new Fields.FieldUInt8());
			Fields.Add(new Fields.FieldUInt32());
			Fields.Add(new Fields.FieldUInt8());
			Fields.Add(new Fields.FieldUInt32());
			Fields.Add(new Fields.FieldUInt8());
			Fields.Add(new Fields.FieldUInt32());
			Fields.Add(new Fields.FieldUInt8());
		}

		public TimeSpan GetValue(int channel, SubChannel subChannel)
		{
			if (channel == 1)
			{
				switch (subChannel)
				{
					case SubChannel.A:
						return D1aRunningTime;
					case SubChannel.B:
						return D1bRunningTime;
				}
			}
			else if (channel == 2)
			{
				switch (subChannel)
				{
					case SubChannel.A:
						return D2aRunningTime;
					case SubChannel.B:
						return D2bRunningTime;
				}
			}
			// Any other channel number, or a subchannel other than A or B, yields zero rather than
			// an error.
			return TimeSpan.Zero;
		}


        public VersionInformation VersionInformation
        {
            get { return m_VersionInfo; }
        }
	}
}
