using System;

namespace DalleRex.PrimeLogComms
{
	/// <summary>
	/// The event trigger of a CVR: mode (0 off, 1 above / digital low, 2 below, 3 outside, 0x10 digital high,
	/// 0x11 both) and the raw thresholds with their return levels.
	/// </summary>
	public class CmdEventTrigger : Command
	{
		/// <summary>
		/// Layout: 0 CVR, 1 mode, 2-9 the four thresholds (2 bytes each), 10 alarm.
		/// </summary>
		public CmdEventTrigger() : base(0x0B, 11)
		{
		}

		public byte CVR
		{
			get { return m_bytData[0]; }
			set { m_bytData[0] = value; }
		}

		public byte EventTrigger
		{
			get { return m_bytData[1]; }
			set { m_bytData[1] = value; }
		}

		public short HighThreshold
		{
			get { return GetInt16(2); }
			set { SetInt16(2, value); }
		}

		public short LowThreshold
		{
			get { return GetInt16(4); }
			set { SetInt16(4, value); }
		}

		public short HighReturn
		{
			get { return GetInt16(6); }
			set { SetInt16(6, value); }
		}

		public short LowReturn
		{
			get { return GetInt16(8); }
			set { SetInt16(8, value); }
		}

		public byte Alarm
		{
			get { return m_bytData[10]; }
			set { m_bytData[10] = value; }
		}

		/// <summary>
		/// Clears the trigger of a CVR (trigger off, no thresholds).
		/// </summary>
		public void ResetObject(byte a_bytCVR)
		{
			// A cleared block has mode 0, so the trigger is off.
			Array.Clear(m_bytData, 0, m_bytData.Length);
			CVR = a_bytCVR;
		}
	}

	/// <summary>
	/// The trigger of a digital output: the CVR it watches, the mode (bits 0-6: 1 above, 2 below, 3 outside,
	/// 4 inside, 5 volume; bit 7: output active high), raw thresholds and the volume threshold.
	/// </summary>
	public class CmdOutputTrigger : Command
	{
		/// <summary>
		/// Layout: 0 output, 1 CVR, 2 mode, 3-10 the four thresholds, 11-14 volume threshold. The
		/// 2- and 4-byte fields sit at odd offsets.
		/// </summary>
		public CmdOutputTrigger() : base(0x0C, 15)
		{
		}

		public byte DigOut
		{
			get { return m_bytData[0]; }
			set { m_bytData[0] = value; }
		}

		public byte CVR
		{
			get { return m_bytData[1]; }
			set { m_bytData[1] = value; }
		}

		public byte EventTrigger
		{
			get { return m_bytData[2]; }
			set { m_bytData[2] = value; }
		}

		public short HighThreshold
		{
			get { return GetInt16(3); }
			set { SetInt16(3, value); }
		}

		public short LowThreshold
		{
			get { return GetInt16(5); }
			set { SetInt16(5, value); }
		}

		public short HighReturn
		{
			get { return GetInt16(7); }
			set { SetInt16(7, value); }
		}

		public short LowReturn
		{
			get { return GetInt16(9); }
			set { SetInt16(9, value); }
		}

		public uint VolumeThreshold
		{
			get { return GetUInt32(11); }
			set { SetUInt32(11, value); }
		}

		/// <summary>
		/// Prepares the block of an output with its trigger off. Mode 3 also clears the thresholds and the
		/// CVR; other modes keep them.
		/// </summary>
		public void Init(int a_intMode, int a_intOutput)
		{
			// Only mode 3 clears the block. With other modes the previous CVR and thresholds are
			// sent again, with the trigger off.
			if (a_intMode == 3)
			{
				Array.Clear(m_bytData, 0, m_bytData.Length);
			}
			DigOut = (byte)a_intOutput;
			EventTrigger = 0;
		}
	}

	/// <summary>
	/// The event memory: a ring of EventCount records, OldestEvent the first kept, CurrentEvent the next written.
	/// </summary>
	public class CmdEventStatus : Command
	{
		/// <summary>
		/// Layout: 0-3 current, 4-7 oldest, 8-11 count.
		/// </summary>
		public CmdEventStatus() : base(0x09, 12)
		{
		}

		public uint CurrentEvent { get { return GetUInt32(0); } }
		public uint OldestEvent { get { return GetUInt32(4); } }
		public uint EventCount { get { return GetUInt32(8); } }
	}

	/// <summary>
	/// A read of up to NumEvents event records (8 bytes each) from EventPosition; the reply says how many it holds.
	/// </summary>
	public class CmdEventData : Command
	{
		public CmdEventData() : base(0x0A, 0)
		{
		}

		private ulong m_ulEventPosition;

		public ulong EventPosition
		{
			get { return m_ulEventPosition; }
			set { m_ulEventPosition = value; }
		}

		private byte m_bytNumEvents;

		public byte NumEvents
		{
			get { return m_bytNumEvents; }
			set { m_bytNumEvents = value; }
		}

		public byte[] EventData
		{
			get { return m_bytData; }
		}

		internal override byte[] ReadRequest()
		{
			byte[] bytRequest = new byte[5];
			// Only the low 32 bits of the position are sent, so 0x1_0000_0005 goes out as 5.
			BitConverter.GetBytes((uint)EventPosition).CopyTo(bytRequest, 0);
			bytRequest[4] = NumEvents;
			return bytRequest;
		}

		internal override void Receive(byte[] a_bytPayload)
		{
			// The reply must hold at least its count byte, or this throws. The records that follow
			// replace the block.
			NumEvents = a_bytPayload[0];
			m_bytData = new byte[a_bytPayload.Length - 1];
			Array.Copy(a_bytPayload, 1, m_bytData, 0, m_bytData.Length);
		}
	}

	/// <summary>
	/// The event-trigger CVRs (1 to 17) of a board.
	/// </summary>
	public enum enEventBlockNo
	{
		EVENT_ENTRY_1 = 1,
		/// <summary>
		/// 18 is one past the last event CVR (17).
		/// </summary>
		EVENT_ENTRY_18 = 18
	}

	/// <summary>
	/// The trigger mode of a CVR that raises no event.
	/// </summary>
	public enum enEventTrigger
	{
		EVENT_TRIGGER_OFF = 0
	}

	/// <summary>
	/// The digital outputs of a board.
	/// </summary>
	public enum enDigOutputLine
	{
		NUM_EVENTS = 2
	}
}
