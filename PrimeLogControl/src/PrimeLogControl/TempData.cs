using System;
using System.Collections;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// Used to temporarily hold daily data uploaded from a logger
	/// </summary>
	/// <since>1.1.3.18</since>
	public class TempData
	{
		private int m_intSize;
		private uint m_ulStart;
		private ArrayList m_bytData;

		/// <summary>
		/// The size type of each stored reading
		/// </summary>
		public int Size
		{
			get{return m_intSize;}
			set{m_intSize = value;}
		}

		/// <summary>
		/// The logger upload time
		/// Use this to mark the end of the logging data set. Calculate the start by
		/// decrementing this with the logging interval
		/// </summary>
		public uint Start
		{
			get{return m_ulStart;}
			set{m_ulStart = value;}
		}

		public int Readings
		{
			get{return m_bytData.Count;}
		}
		/// <summary>
		/// The actual day of data logging readings uploaded from the logger
		/// </summary>
		public ArrayList Data
		{
			get{return m_bytData;}
			set{m_bytData = value;}
		}

		public TempData()
		{
			ClearAllData();
		}

		public void AppendData(byte [] a_bytData, int a_intLength, int a_intSize, uint a_ulTime)
		{
			// Bytes per reading: 2 for word, 4 for time, otherwise 1.
			int m_intElems = 1;
			if(a_intSize == (int)DataConvert.ByteSize.SIZE_WORD)
			{
				m_intElems = 2;
			}
			else if(a_intSize == (int)DataConvert.ByteSize.SIZE_TIME)
			{
				m_intElems = 4;
			}

			// Zero Start means no set is open; the first append fixes Size and Start, which later
			// appends keep.
			if(m_ulStart == 0)
			{
				m_bytData = new ArrayList();
				m_intSize = a_intSize;
				m_ulStart = a_ulTime;
			}

			// a_intLength counts readings but the loop walks bytes, e.g. 3 words span 6 bytes, so
			// a_bytData needs at least a_intLength*m_intElems bytes.
			for(int i=0;i<a_intLength*m_intElems;i++)
			{
				switch(a_intSize)
				{
					case (int)DataConvert.ByteSize.SIZE_BYTE:
						m_bytData.Add(a_bytData[i]);
						break;
					case (int)DataConvert.ByteSize.SIZE_WORD:
						m_bytData.Add(BitConverter.ToUInt16(a_bytData, i++));
						// + 1 +1, for loop increments
						break;
					case (int)DataConvert.ByteSize.SIZE_TIME:
						m_bytData.Add(BitConverter.ToUInt32(a_bytData, i));
						i++;
						i++;
						i++;
						// + 3, for = length toUInt32 byte array above, for loop increments 1 only
						break;
				}
			}
		}

		/// <summary>
		/// Resetting Start to zero makes the next AppendData open a new set.
		/// </summary>
		public void ClearAllData()
		{
			m_bytData = new ArrayList();
			m_intSize = 0;
			m_ulStart = 0;
		}
	}
}
