using System;
using System.IO;
using System.Collections;
using System.Globalization;
using System.Threading;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// One decoded event. The fields are public and are filled either by EventLog.AppendData from a
	/// raw logger record or by PopulateProgramReadbackEvent for an event raised locally.
	/// </summary>
	public class EventLogEntry 
	{
		/// <summary>
		/// date and time of event
		/// </summary>
		public DateTime m_dtDateTime;
		/// <summary>
		/// What type was the event
		/// </summary>
		public CommonData.EventType EventType;
		/// <summary>
		/// e.g. for a THRESHOLD_EVNT its narrowed down
		/// e.g. low to high, high to low, if it was high or low
		/// Event *SHOULD* be an enum, this should be the ENUM that found
		/// the event
		/// </summary>
		public int EventState;
		/// <summary>
		/// The CVR if applicable that the event occured on
		/// </summary>
		public byte m_bytCVR;
		/// <summary>
		/// The value at the point the event occured
		/// </summary>
		public double m_dblValue;
		/// <summary>
		/// The threshold that was set, so we can display
		/// 
		/// It is the value written to the Logger, and if we changed the
		/// threshold, and re-downloaded, then this may show different information
		/// </summary>
		public double m_dblThreshold;
		/// <summary>
		/// Channel Number 1 = DIG1A, 2 = DIG1B, 3 = ANA1, 4 = DIG2A, 5 = DIG2B, 6 = ANA2, 7 = DIG3A, 8 = DIG3B, 9 = ANA3
		/// </summary>
		public int m_intChannel;
		/// <summary>
		/// All readings *should* come back 32bits (4bytes) Prime Log F/W
		/// will pad readings smaller than 4 bytes e.g. general status bytes will be returned
		/// as a byte, but the Prime Log F/W will pad this with zeros on
		/// the LS side.
		/// </summary>
		public byte[] EventData;
		/// <summary>
		/// Create a new instance of an EventLogEntry object
		/// </summary>
		public EventLogEntry()
		{
			// Three bytes because AppendData always copies raw bytes 5 to 7 here. FindEntries and
			// NumEntries match the CVR against EventData[0].
			EventData = new byte[3];
		}
        /// <summary>
        /// EventState takes the enum's numeric value. The private overload then stamps the channel
        /// and the local time.
        /// </summary>
        public void PopulateProgramReadbackEvent(int a_intChannelNum,CommonData.SystemEventState a_enSystemEventState)
        {
            EventType = CommonData.EventType.SYSTEM_EVNT;
            EventState = Convert.ToInt32(a_enSystemEventState);
            PopulateProgramReadbackEvent(a_intChannelNum);
        }
        /// <summary>
        /// Same as the system overload, but for a change-of-state event.
        /// </summary>
        public void PopulateProgramReadbackEvent(int a_intChannelNum, CommonData.ChangeOfStateEventState a_enChangeEventState)
        {
            EventType = CommonData.EventType.CHANGE_OF_STATE_EVNT;
            EventState = Convert.ToInt32(a_enChangeEventState);
            PopulateProgramReadbackEvent(a_intChannelNum);
        }
        private void PopulateProgramReadbackEvent(int a_intChannelNum)
        {
            m_intChannel = a_intChannelNum;

            // Event Date and Time
            //
            // Set the current culture to en-GB while reading the time
            CultureInfo oldCI = System.Threading.Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            m_dtDateTime = DateTime.Now;
            // Restores the caller's culture; without this the thread would stay en-GB after the
            // call.
            Thread.CurrentThread.CurrentCulture = oldCI;
        }

	}
	/// <summary>
	/// EventLog class contains all event items
	/// </summary>
	public class EventLog
	{	
		/// <summary>
		/// Entries are kept in append order. EventLogEntries hands out this same list, so changes
		/// made through it show up here.
		/// </summary>
		private ArrayList m_arEventData;
        /// <summary>
        /// Returns an ArrayList of EventLogEntry items
        /// </summary>
        public ArrayList EventLogEntries
        {
            get { return m_arEventData; }
        }
        private CommonData.JulianConversion m_objJC = new CommonData.JulianConversion();

        /// <summary>
        /// Create an EventLog class
        /// </summary>
		public EventLog()
		{
			m_arEventData = new ArrayList();
		}

		/// <summary>
		/// Returns the first event whose type matches, or null when none does or the array is
		/// empty.
		/// </summary>
		public static Event GetEvent(Event[] arEvents, enEventType eEventType)
		{
			Event event_thresh = null;
			foreach (Event ev in arEvents)
			{
				if (ev.EventType == eEventType)
				{
					event_thresh = ev;
					break;
				}
			}
			return event_thresh;
		}

		/// <summary>
		/// Appends data to the event log. Data typically comes from the logger, but can be created
		/// and passed to this method for testing purposes.
		/// </summary>
		/// <param name="a_intSlave">Slave number the event came from</param>
		/// <param name="a_objLogger">Logger the event belongs to</param>
		/// <param name="a_chrpData">Array of data bytes that represent an event item</param>
		/// <returns>Number of items in the Event Log after this method is called</returns>
		public int AppendData(int a_intSlave, Logger a_objLogger, ref byte[] a_chrpData)
		{
            // Raw record layout: bytes 0-3 are logger time, byte 4 is type and state, byte 5 is
            // the CVR, and bytes 6-7 are the value. The record needs at least 8 bytes because
            // bytes 5 to 7 are always copied.
            EventLogEntry log;
			uint ui = 0;
			log = new EventLogEntry();
			
			// Event Date and Time
			//
			// In the format of the logger
			ui = BitConverter.ToUInt32(a_chrpData, 0);
			// BitConverter reads the time in the machine's byte order.
			long lngjul = m_objJC.LoggerTimeToJulian(ui);
			log.m_dtDateTime = m_objJC.JulianToDateTime(lngjul);

			// Event State
			log.EventType = (CommonData.EventType) (a_chrpData[4] & 0x7);
            // Raw type codes sit one above the enum, so raw 1 maps to enum value 0. A raw 0
            // becomes -1 and lands in the default case unless the enum names it.
            log.EventType = log.EventType - 1;

			// The upper five bits of byte 4 are the state. For example, byte 0x1A gives type 2 - 1
			// = 1 and state 3.
			log.EventState = a_chrpData[4] >> 3;

            switch (log.EventType)
			{
				case CommonData.EventType.CHANGE_OF_STATE_EVNT:
					// Status Change state is 1 byte
					log.m_bytCVR = a_chrpData[5];
                    // Each slave adds three to the channel. If CVRToChannel returns 2 for slave 1,
                    // the channel is 5.
                    log.m_intChannel = PLUtility.Instance.CVRToChannel(log.m_bytCVR) + (a_intSlave * 3);
                    break;
                case CommonData.EventType.THRESHOLD_EVNT:
					log.m_bytCVR = a_chrpData[5];
                    log.m_intChannel = PLUtility.Instance.CVRToChannel(log.m_bytCVR) + (a_intSlave * 3);

					// Threshold Events show a value and the threshold they crossed
					switch ((CommonData.ThresholdEventState) log.EventState)
					{
						// Any state other than LOW_CROSSED or HIGH_CROSSED leaves m_dblThreshold
						// at 0.
						case CommonData.ThresholdEventState.LOW_CROSSED:
                            log.m_dblThreshold = a_objLogger.LoggChannel[log.m_intChannel].m_objLoggerData[0].mEvent[0].LowThreshold;
							break;
						case CommonData.ThresholdEventState.HIGH_CROSSED:
                            log.m_dblThreshold = a_objLogger.LoggChannel[log.m_intChannel].m_objLoggerData[0].mEvent[0].HighThreshold;
							break;
					}
                    // m_intChannel must be a valid index into LoggChannel or this throws.
                    Channel logChan = a_objLogger.LoggChannel[log.m_intChannel];
                    // Bytes 6 and 7 form a 16-bit value, low byte first: 0x34 then 0x12 gives
                    // 0x1234 = 4660.
                    log.m_dblValue = logChan.CalValue((a_chrpData[7] << 8) + a_chrpData[6], true, true, (eCVRNumber)log.m_bytCVR);
					break;
				case CommonData.EventType.SYSTEM_EVNT:
					// System Events show the type of device they occured on
					log.m_bytCVR = a_chrpData[5];
					break;
				default:
					// Unknown types keep no CVR or value, but EventData below still receives the
					// raw bytes.
					log.m_bytCVR = 0;
					log.m_dblValue = 0.0d;
					break;
			}
			// Copied for every type, so EventData[0] is raw byte 5 even where m_bytCVR was set to
			// 0.
			Array.Copy(a_chrpData, 5, log.EventData, 0, 3);

			m_arEventData.Add(log);

			return m_arEventData.Count;
		}

		/// <summary>
		/// Get an EventLogEntry from the list of all entries
		/// </summary>
		/// <param name="a_intIndex">Index of object to be returned</param>
		/// <param name="a_strctLogEntry">The EventLogEntry object to copy data out of</param>
		/// <returns>The index number of the object we've returned</returns>
		public int GetEntry(int a_intIndex, ref EventLogEntry a_strctLogEntry)
		{
			// An index past the end returns -1 and leaves the ref argument unchanged. A negative
			// index makes ArrayList throw.
			if (a_intIndex >= m_arEventData.Count)
			{
				return -1;
			}

			a_strctLogEntry = (EventLogEntry) m_arEventData[a_intIndex];

			return a_intIndex;
		}

		/// <summary>
		/// Static, so every EventLog shares it. It grows by one for each entry scanned in each
		/// call, and nothing shown resets it. The second branch in FindEntries can only match while
		/// it is 0.
		/// </summary>
		public static int intFindEntriesIndex = 0;

		/// <summary>
		/// Find the entries in the log that match based on Type, CVR
		/// and dates. Will copy details out of the object to reference parameters
		/// </summary>
		/// <param name="a_intType">EventType Enumeration value</param>
		/// <param name="a_intCVR">CVR value</param>
		/// <param name="a_ulStartTime">Start time of events in Julian Long Format</param>
		/// <param name="a_ulEndTime">End time of events in Julian Long Format</param>
		/// <param name="a_strctLogEntry">An array of EventLogEntries to be populated that match the conditions</param>
		/// <returns></returns>
		public int FindEntries(int a_intType, int a_intCVR, ulong a_ulStartTime, ulong a_ulEndTime, ref EventLogEntry[] a_strctLogEntry)
		{
			// a_strctLogEntry must already have room for every match; writing past its end throws
			// IndexOutOfRangeException. Returns the number of slots filled.
			int intListIndex = 0;

			// No entries? return
			if (m_arEventData.Count == 0) 
			{
				return intListIndex;		
			}

			// Start and End times are entered as Julian Longs refer to document "CVR File Format"

			// Default to no start or end times
			DateTime dtStartTime = ((EventLogEntry) m_arEventData[0]).m_dtDateTime;
			// With no start time, entries dated before the first appended entry are excluded. The
			// end bound is exclusive.
			DateTime dtEndTime = DateTime.MaxValue;

			// Update start/end times if they've been set by the caller
			if (a_ulStartTime != 0)
			{
                // Zero means unset, so a Julian value of 0 cannot be used as a bound.
                dtStartTime = m_objJC.JulianToDateTime((long)a_ulStartTime);
			}
			if (a_ulEndTime != 0)
			{
				dtEndTime = m_objJC.JulianToDateTime((long)a_ulEndTime);
			}
			
			foreach (EventLogEntry strctEventItem in m_arEventData)
			{
				// A CVR of 0 means any CVR. Other values are compared with EventData[0], the raw
				// CVR byte.
				if (a_intCVR == 0)  // all cvrs
				{
					// a_intType is compared with the enum value after AppendData's minus-one
					// shift.
					if (((int) strctEventItem.EventType == a_intType) &&
						(strctEventItem.m_dtDateTime >= dtStartTime) && 
						(strctEventItem.m_dtDateTime < dtEndTime)
						)
					{
						a_strctLogEntry[intListIndex++] = strctEventItem;
					}
				}
				else // specific cvrs only
				{
					if (((int) strctEventItem.EventType == a_intType) && 
						(strctEventItem.EventData[0] == a_intCVR) &&
						(strctEventItem.m_dtDateTime >= dtStartTime) && 
						(strctEventItem.m_dtDateTime < dtEndTime)
						)
					{
						a_strctLogEntry[intListIndex++] = strctEventItem;
					}
                    else if (((int)strctEventItem.EventType == a_intType) &&
                        (strctEventItem.EventData[0] == a_intCVR) &&
                        (strctEventItem.m_dtDateTime >= ((EventLogEntry)m_arEventData[0]).m_dtDateTime) &&
                        (strctEventItem.m_dtDateTime < dtEndTime) && (intFindEntriesIndex == 0)
						)
					{
						a_strctLogEntry[intListIndex++] = strctEventItem;
					}

				}
				intFindEntriesIndex++;
			}

			return intListIndex;
		}
		/// <summary>
		/// Find the entries in the log that match based on Type
		/// and dates. Will copy details out of the object to reference parameters
		/// </summary>
		/// <param name="a_intType">EventType Enumeration value</param>
		/// <param name="a_strctLogEntry">An array of EventLogEntries to be populated that match the conditions</param>
		/// <returns></returns>
		public int FindEntries(int a_intType, ref EventLogEntry[] a_strctLogEntry)
		{
			// No CVR or time filter here. The same sizing rule for a_strctLogEntry applies.
			int intListIndex = 0;

			// No entries? return
			if (m_arEventData.Count == 0) 
			{
				return intListIndex;		
			}

			foreach (EventLogEntry strctEventItem in m_arEventData)
			{
				if ((int) strctEventItem.EventType == a_intType) 
				{
					a_strctLogEntry[intListIndex++] = strctEventItem;
				}
			}

			return intListIndex;
		}

		/// <summary>
		/// A static counter separate from intFindEntriesIndex, playing the same role for the second
		/// branch of NumEntries.
		/// </summary>
		public static int m_intNumEntriesIndex;
		/// <summary>
		/// Work out the number of entries in the log of a specific Event Type and Cvr
		/// </summary>
		/// <param name="a_intType"></param>
		/// <param name="a_intCVR"></param>
		/// <returns></returns>
		public int NumEntries(int a_intType, int a_intCVR, ulong a_ulStartTime, ulong a_ulEndTime)
		{
			// Applies the same conditions as FindEntries but only counts the matches.
			int intListIndex = 0;

			// No entries? return
			if (m_arEventData.Count == 0) 
			{
				return intListIndex;		
			}

			// Start and End times are entered as Julian Longs refer to document "CVR File Format"

			// Default to no start or end times
			DateTime dtStartTime = ((EventLogEntry) m_arEventData[0]).m_dtDateTime;
			DateTime dtEndTime = DateTime.MaxValue;

			// Update start/end times if they've been set by the caller
			if (a_ulStartTime != 0)
			{
                dtStartTime = m_objJC.JulianToDateTime((long)a_ulStartTime);
			}
			if (a_ulEndTime != 0)
			{
                dtEndTime = m_objJC.JulianToDateTime((long)a_ulEndTime);
			}
			
			foreach (EventLogEntry strctEventItem in m_arEventData)
			{
				if (a_intCVR == 0)  // all cvrs
				{
					if (((int) strctEventItem.EventType == a_intType) &&
						(strctEventItem.m_dtDateTime >= dtStartTime) && 
						(strctEventItem.m_dtDateTime < dtEndTime)
						)
					{
						intListIndex++;
					}
				}
				else // specific cvrs only
				{
					if (((int) strctEventItem.EventType == a_intType) && 
						(strctEventItem.EventData[0] == a_intCVR) &&
						(strctEventItem.m_dtDateTime >= dtStartTime) && 
						(strctEventItem.m_dtDateTime < dtEndTime)
						)
					{
						intListIndex++;
					}
                    else if (((int)strctEventItem.EventType == a_intType) &&
                        (strctEventItem.EventData[0] == a_intCVR) &&
                        (strctEventItem.m_dtDateTime >= ((EventLogEntry)m_arEventData[0]).m_dtDateTime) &&
                        (strctEventItem.m_dtDateTime < dtEndTime) && (m_intNumEntriesIndex == 0)
						)
					{
						intListIndex++;
					}
				}

				m_intNumEntriesIndex++;
			}

			return intListIndex;
		}
		/// <summary>
		/// Work out the number of entries in the log of a specific Event Type and Cvr
		/// </summary>
		/// <param name="a_intType"></param>
		/// <returns></returns>
		public int NumEntries(int a_intType)
		{
			int intListIndex = 0;

			// No entries? return
			if (m_arEventData.Count == 0) 
			{
				return intListIndex;		
			}

			foreach (EventLogEntry strctEventItem in m_arEventData)
			{
				if ((int) strctEventItem.EventType == a_intType) 
				{
					intListIndex++;
				}
			}

			return intListIndex;
		}

		/// <summary>
		/// Clears any directly attached events from the prime log,
		/// won't do anything about the log file, if ChangeProgram has been called and the
		/// log file overwritten, this call will reload the event log
		/// regardless of whether the log file has been deleted
		/// </summary>
		public void ClearAllData()
		{
			// Only the list is cleared; the static counters keep their values.
			m_arEventData.Clear();
		}
	}
}
