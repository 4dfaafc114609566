/*
 * Command "MPS" describing transmit, receive and standby windows as fifteen fields in fixed order,
 * read through index-based properties. Changing the first (FTP) flag sets the default FTP poll
 * rate to ten minutes or off. It also keeps the private second flag as the inverse of the FTP
 * flag, and parsing recomputes that inverse. Two private helpers derive window end times from
 * intervals. They save and restore the existing end time on the field's backup stack when an
 * interval crosses twelve hours.
 */
using DalleRex.CommonLib;
using Valmebex.Logger.DeltaSeries.Fields;
using System;
using System.Collections.Generic;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	/// <summary>
	/// Sends the modem power schedule settings.
	/// </summary>
	public class ModemPowerSchedule : DeltaCommand
	{
		/// <summary>
		/// When true, CalculateTransEndTime copies the start time into the end time and skips the
		/// interval logic.
		/// </summary>
		bool m_IsDailyTransmitMode = false;
		/// <summary>
		/// Records that the transmit end time has been pushed, so the push and the pop happen once
		/// per crossing of the twelve-hour threshold.
		/// </summary>
		bool m_IsTransIntervalOver12Hours;
		bool m_IsReciIntervalOver12Hours;

		public Fields.FieldFlag IsFTPEnabled
		{
			get { return (Fields.FieldFlag)Fields[0]; }
		}//FIRST FIELD

		/// <summary>
		/// Set to AlwaysNeverQuery in the constructor; kept as the inverse of IsFTPEnabled by the
		/// change handler and by OnParse.
		/// </summary>
		private Fields.FieldFlag IsBatchModeEnabled
		{
			get { return (Fields.FieldFlag)Fields[1]; }
		}//SECOND FIELD

		//THIRD
		public Fields.FieldDateTime TransmitWindowStart
		{
			get { return (Fields.FieldDateTime)Fields[2]; }
		}//FOURTH
		public Fields.FieldDateTime TransmitWindowEnd
		{
			get { return (Fields.FieldDateTime)Fields[3]; }
		}//FIFTH
		public Fields.FieldMultiFlag TransmitWindowDayFlags
		{
			get { return (Fields.FieldMultiFlag)Fields[4]; }
		}
		public Fields.FieldTimeInterval TransmitInterval
		{
			get { return (Fields.FieldTimeInterval)Fields[5]; }
		}//SIXTH

		//SEVENTH
		public Fields.FieldDateTime RecieveWindowStart
		{
			get { return (Fields.FieldDateTime)Fields[6]; }
		}//EIGHTH
		public Fields.FieldDateTime RecieveWindowEnd
		{
			get { return (Fields.FieldDateTime)Fields[7]; }
		}//NINTH
		public Fields.FieldMultiFlag RecieveWindowDayFlags
		{
			get { return (Fields.FieldMultiFlag)Fields[8]; }
		}//TENTH
		public Fields.FieldTimeInterval RecieveInterval
		{
			get { return (Fields.FieldTimeInterval)Fields[9]; }
		}

		public Fields.FieldDateTime StandbyWindowStart
		{
			get { return (Fields.FieldDateTime)Fields[10]; }
		}
		public Fields.FieldDateTime StandbyWindowEnd
		{
			get { return (Fields.FieldDateTime)Fields[11]; }
		}
		public Fields.FieldMultiFlag StandbyWindowDayFlags
		{
			get { return (Fields.FieldMultiFlag)Fields[12]; }
		}

		public Fields.FieldTimeInterval DefaultFTPPollRate
		{
			get { return (Fields.FieldTimeInterval)Fields[13]; }
		}

		public Fields.FieldFlag OldestDataFirst
		{
			get 
			{
				return (Fields.FieldFlag)Fields[14]; 
			}
		}

		/// <summary>
		/// Minus five minutes. An end time for a long interval is placed just before the start: a
		/// start of 08:00 gives an end of 07:55.
		/// </summary>
		TimeSpan offset = new TimeSpan(0,-5,0);

		public ModemPowerSchedule(string strSendPrefix, string strReceivePrefix) : base("MPS", strSendPrefix, strReceivePrefix)
		{
			Fields.Add(new Fields.FieldFlag());
			// Starts true, the inverse of the FTP flag's default of false.
			Fields.Add(new Fields.FieldFlag(true));
			Fields.Add(new Fields.FieldDateTime(DateTime.Today, FieldDateTime.DisplayType.ShortTime));
			Fields.Add(new Fields.FieldDateTime(DateTime.Today, FieldDateTime.DisplayType.ShortTime));
			Fields.Add(new Fields.FieldMultiFlag(7));
			Fields.Add(new Fields.FieldTimeInterval());
			Fields.Add(new Fields.FieldDateTime(DateTime.Today, FieldDateTime.DisplayType.ShortTime));
			Fields.Add(new Fields.FieldDateTime(DateTime.Today, FieldDateTime.DisplayType.ShortTime));
			Fields.Add(new Fields.FieldMultiFlag(7));
			Fields.Add(new Fields.FieldTimeInterval());
			Fields.Add(new Fields.FieldDateTime(DateTime.Today, FieldDateTime.DisplayType.ShortTime));
			Fields.Add(new Fields.FieldDateTime(DateTime.Today, FieldDateTime.DisplayType.ShortTime));
			Fields.Add(new Fields.FieldMultiFlag(7));
			Fields.Add(new Fields.FieldTimeInterval());
			// The last field, OldestDataFirst. The order of these Adds must match the indexes used
			// by the property getters.
			Fields.Add(new Fields.FieldFlag(false));

			// Subscribed after every field exists, because the handler writes to fields 1 and 13.
			IsFTPEnabled.ValueChanged += new Field<bool?>.ValueChangedDelegate(IsFTPEnabled_ValueChanged);
			IsBatchModeEnabled.Priority = FieldPriority.AlwaysNeverQuery;
		}
		
		void CalculateTransEndTime()
		{
			if (m_IsDailyTransmitMode == true)
			{
				TransmitWindowEnd.Value = TransmitWindowStart.Value;
				return;
			}

			// Trace: with an interval of twelve hours or more and a start of 22:00, the current
			// end is pushed on the first crossing only, then the end becomes 21:55.
			if (TransmitInterval.Value >= TimeInterval.TWELVE_HOUR)
			{
				if (m_IsTransIntervalOver12Hours == false)
				{
					TransmitWindowEnd.PushBackup();
					m_IsTransIntervalOver12Hours = true;
				}
				TransmitWindowEnd.Value = TransmitWindowStart.Value.Add(this.offset);
				return;
			}

			// Restores only if a backup was pushed, so each pop pairs with one push. For example,
			// dropping back below twelve hours brings the saved end time back.
			if (m_IsTransIntervalOver12Hours == true)
			{
				m_IsTransIntervalOver12Hours = false;
				DateTime temp = TransmitWindowEnd.PopBackup();
				TransmitWindowEnd.Value = temp;
			}
		}

		void CalculateReciEndTime()
		{
			// Same logic as CalculateTransEndTime, applied to the receive window, with no daily
			// mode.
			if (RecieveInterval.Value >= TimeInterval.TWELVE_HOUR)
			{
				if (m_IsReciIntervalOver12Hours == false)
				{
					RecieveWindowEnd.PushBackup();
					m_IsReciIntervalOver12Hours = true;
				}
				RecieveWindowEnd.Value = RecieveWindowStart.Value.Add(this.offset);
				return;
			}

			if (m_IsReciIntervalOver12Hours == true)
			{
				m_IsReciIntervalOver12Hours = false;
				DateTime temp = RecieveWindowEnd.PopBackup();
				RecieveWindowEnd.Value = temp;
			}
		}

		protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
		{
			if (base.OnParse(strCommand, out error) == true)
			{
				// A null FTP flag (parsed from "2") leaves batch mode null; otherwise batch mode
				// is its negation, so 1 gives false.
				IsBatchModeEnabled.Value = IsFTPEnabled.Value == null ? null : (bool?)!IsFTPEnabled.Value.GetValueOrDefault();
				return true;
			}
			// On a failed base parse, batch mode is left as it was.
			return false;
		}

		void IsFTPEnabled_ValueChanged(object sender, ValueChangedEventsArgs<bool?> e)
		{
			// A null NewValue takes the else branch and turns the poll rate off, and !null leaves
			// batch mode null.
			if (e.NewValue == true)
			{
				DefaultFTPPollRate.Value = TimeInterval.TEN_MIN;
			}
			else
			{
				DefaultFTPPollRate.Value = TimeInterval.OFF;
			}
			IsBatchModeEnabled.Value = !e.NewValue;
		}
		
	}

}
