using System;

namespace DalleRex.PrimeLogComms
{
	/// <summary>
	/// A read of the logger's non-volatile RAM: Length bytes from Address (calibration values).
	/// </summary>
	public class CmdNVR : Command
	{
		public CmdNVR() : base(0x02, 0)
		{
		}

		private int m_intAddress;

		public int Address
		{
			get { return m_intAddress; }
			set { m_intAddress = value; }
		}

		private int m_intLength;

		public int Length
		{
			get { return m_intLength; }
			set { m_intLength = value; }
		}

		/// <summary>
		/// Forgets the last read.
		/// </summary>
		public void Clear()
		{
			Address = 0;
			Length = 0;
			m_bytData = new byte[0];
		}

		internal override byte[] ReadRequest()
		{
			// Address goes out in two bytes, low byte first, and Length in one, so a Length above
			// 255 sends only its low byte.
			return new byte[] { (byte)(Address & 0xFF), (byte)(Address >> 8), (byte)Length };
		}

		internal override void Receive(byte[] a_bytPayload)
		{
			// The data becomes the reply payload itself, sized by the logger's reply rather than
			// by Length.
			m_bytData = a_bytPayload;
		}
	}

	/// <summary>
	/// The current values of a list of CVRs (4 bytes each, in the list's order); or, when set, the writing
	/// of one CVR's value (a flow total).
	/// </summary>
	public class CmdCVR : Command
	{
		private byte[] m_bytList = new byte[0];

		public CmdCVR() : base(0x03, 0)
		{
		}

		/// <summary>
		/// The CVRs to read.
		/// </summary>
		public byte[] List
		{
			get { return m_bytList; }
		}

		private byte m_bytSetCVR;

		public byte SetCVR
		{
			get { return m_bytSetCVR; }
			set { m_bytSetCVR = value; }
		}

		private uint m_uintSetValue;

		public uint SetValue
		{
			get { return m_uintSetValue; }
			set { m_uintSetValue = value; }
		}

		public void Init(params byte[] a_bytCVRs)
		{
			// Copied so later changes to the caller's array do not alter the list. The data holds
			// 4 bytes per CVR, so three CVRs give 12.
			m_bytList = (byte[])a_bytCVRs.Clone();
			m_bytData = new byte[m_bytList.Length * 4];
		}

		/// <summary>
		/// Gets the A/D count of a battery (1 logger, 2 modem, 3 auxiliary) read as CVRs 18, 19, 20.
		/// </summary>
		public void GetBatteryValue(ref long a_lngAdcCount, int a_intBattery)
		{
			// Battery 1 reads offset 0, battery 2 offset 4 and battery 3 offset 8, so the list
			// must hold the battery CVRs in that order.
			a_lngAdcCount = GetUInt32((a_intBattery - 1) * 4);
		}

		internal override byte[] ReadRequest()
		{
			// The request payload is the CVR numbers themselves, one byte each.
			return m_bytList;
		}

		internal override byte[] SetRequest()
		{
			byte[] bytRequest = new byte[5];
			bytRequest[0] = SetCVR;
			// BitConverter uses the machine's byte order, which is little endian on x86 and x64,
			// as the frame's length field is.
			BitConverter.GetBytes(SetValue).CopyTo(bytRequest, 1);
			return bytRequest;
		}
	}

	/// <summary>
	/// The sensor configuration of a board: the digital A/B and analogue configuration bytes and the
	/// digital scale factors.
	/// </summary>
	public class CmdSensor : Command
	{
		/// <summary>
		/// The analogue sensor kind, from bits 1-3 of Ana.
		/// </summary>
		public enum enSensorType
		{
			Transducer = 1,
			Current = 3
		}

		/// <summary>
		/// 11 bytes hold the three configuration bytes, then four 2-byte scale factors at offsets
		/// 3, 5, 7 and 9.
		/// </summary>
		public CmdSensor() : base(0x05, 11)
		{
		}

		public byte DigA
		{
			get { return m_bytData[0]; }
			set { m_bytData[0] = value; }
		}

		public byte DigB
		{
			get { return m_bytData[1]; }
			set { m_bytData[1] = value; }
		}

		public byte Ana
		{
			get { return m_bytData[2]; }
			set { m_bytData[2] = value; }
		}

		public short M1a
		{
			get { return GetInt16(3); }
			set { SetInt16(3, value); }
		}

		public short C1a
		{
			get { return GetInt16(5); }
			set { SetInt16(5, value); }
		}

		public short M1b
		{
			get { return GetInt16(7); }
			set { SetInt16(7, value); }
		}

		public short C1b
		{
			get { return GetInt16(9); }
			set { SetInt16(9, value); }
		}

		public enSensorType SensorType
		{
			// Ana = 0x06 gives (6 >> 1) & 7 = 3, which is Current. Bit patterns other than 1 and 3
			// give unnamed values.
			get { return (enSensorType)((Ana >> 1) & 0x07); }
		}
	}

	/// <summary>
	/// The pulse sample rates of the digital inputs.
	/// </summary>
	public class CmdSampleRateTable : Command
	{
		private readonly uint[] m_uintSampleRate = new uint[3];

		/// <summary>
		/// 12 bytes hold the three 4-byte rates.
		/// </summary>
		public CmdSampleRateTable() : base(0x06, 12)
		{
		}

		public uint[] SampleRate
		{
			get { return m_uintSampleRate; }
		}

		internal override byte[] SetRequest()
		{
			for (int i = 0; i < m_uintSampleRate.Length; i++)
			{
				// The rates are copied into the data block here, so changes to SampleRate reach
				// the logger only through a set.
				SetUInt32(i * 4, m_uintSampleRate[i]);
			}
			return m_bytData;
		}

		internal override void Receive(byte[] a_bytPayload)
		{
			// Base handling runs first so the rates below are taken from the data it leaves.
			base.Receive(a_bytPayload);
			for (int i = 0; i < m_uintSampleRate.Length; i++)
			{
				m_uintSampleRate[i] = GetUInt32(i * 4);
			}
		}
	}

	/// <summary>
	/// The raw A/D reading of the board's analogue input (for auto-zero).
	/// </summary>
	public class CmdZCor : Command
	{
		public CmdZCor() : base(0x0E, 4)
		{
		}

		public int AnalogReading
		{
			get { return BitConverter.ToInt32(m_bytData, 0); }
		}
	}
}
