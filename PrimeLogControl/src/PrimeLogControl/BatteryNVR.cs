using DalleRex.PrimeLogComms;

namespace DalleRex.PrimeLogControl
{
	/// <summary>
	/// Battery calibration points unpacked from the CmdNVR data. SetBatteryValue must run for a
	/// battery type before BatteryState gives a meaningful voltage for it.
	/// </summary>
	public class BatteryNVR : CmdNVR
	{
		int m_intLogger3V;
		int m_intModem6V;
		int m_intAux6V;
		int m_intAux9V;
		int m_intLogger3_6V;
		int m_intModem9V;

		public int Logger3V
		{
			get{return m_intLogger3V;}
			set{m_intLogger3V = value;}
		}

		public int Modem6V
		{
			get{return m_intModem6V;}
			set{m_intModem6V = value;}
		}

		public int Aux6V
		{
			get{return m_intAux6V;}
			set{m_intAux6V = value;}
		}

		public int Aux9V
		{
			get{return m_intAux9V;}
			set{m_intAux9V = value;}
		}

		public int Logger3_6V
		{
			get{return m_intLogger3_6V;}
			set{m_intLogger3_6V = value;}
		}

		public int Modem9V
		{
			get{return m_intModem9V;}
			set{m_intModem9V = value;}
		}
		
		/// <summary>
		/// This constructor should not be called externally
		/// </summary>
		/// <since>Prime Logger Control V 1.1.3.13</since>
		public BatteryNVR()
		{
		}

		/// <summary>
		/// Sets the member containing details of the current battery state from the battery command buffer
		/// </summary>
		/// <since>Prime Logger Control V 1.1.3.13</since>
		/// <param name="a_intBatteryType">The battery identifier</param>
		public void SetBatteryValue(int a_intBatteryType)
		{
			// Logger uses bytes 0, 1, 8 and 9, modem uses 2, 3, 10 and 11, and auxiliary uses 4 to
			// 7. Any other type leaves every value unchanged.
			switch(a_intBatteryType)
			{
				case 1: //logger battery
				{
					// Each value is two bytes with the low byte first, so Data[0] = 0x34 and
					// Data[1] = 0x12 give 0x1234, which is 4660.
					m_intLogger3V = Data[0];
					m_intLogger3V += (Data[1] << 8);

					m_intLogger3_6V = Data[8];
					m_intLogger3_6V += (Data[9] << 8);
					// The second value of each pair is divided by 16 with integer division, so
					// 4660 becomes 291. The first value is kept as read.
					m_intLogger3_6V /= 16;
					break;
				}

				case 2: //modem battery
				{
					m_intModem6V = Data[2];
					m_intModem6V += (Data[3] << 8);

					m_intModem9V = Data[10];
					m_intModem9V += (Data[11] << 8);
					m_intModem9V /= 16;
					break;
				}

				case 3: //auxiliary battery
				{
					m_intAux6V = Data[4];
					m_intAux6V += (Data[5] << 8);

					m_intAux9V = Data[6];
					m_intAux9V += (Data[7] << 8);
					m_intAux9V /= 16;
					break;
				}
			} //read each battery data value
		}

		/// <summary>
		/// Gets the battery voltage based upon a calibrated ADC value
		/// </summary>
		/// <since>Prime Logger Control V 1.1.3.13</since>
		/// <returns>The battery voltage</returns>
		/// <param name="a_lngBatteryLevel">The ADC value</param>
		/// <param name="a_intBatteryType">The battery identifier</param>
		public float BatteryState(long a_lngBatteryLevel, int a_intBatteryType)
		{
			// An unknown battery type returns 0.
			float m_fltBattery = 0.0f;

			switch(a_intBatteryType)
			{
				case 1: //logger battery
					// Straight line between two calibration points: Logger3V reads as 3.0 V and
					// Logger3_6V as 3.6 V. With 100 and 160, a level of 130 gives 3.6 - 0.6 × 30 /
					// 60 = 3.3 V. The two points must differ.
					m_fltBattery = 3.6f - 0.6f*(m_intLogger3_6V - a_lngBatteryLevel)/(m_intLogger3_6V - m_intLogger3V);
					break;

				case 2: //modem battery
					// The same interpolation with Modem6V at 6 V and Modem9V at 9 V.
					m_fltBattery = 9.0f - 3.0f*(m_intModem9V - a_lngBatteryLevel)/(m_intModem9V - m_intModem6V);
					break;

				case 3: //auxiliary battery
					m_fltBattery = 9.0f - 3.0f*(m_intAux9V - a_lngBatteryLevel)/(m_intAux9V - m_intAux6V);
					// Only the auxiliary result is clamped so it never goes below 0 V.
					if(m_fltBattery < 0.0f)
						m_fltBattery = 0.0f;
					break;
			} //value the battery state from the processed setup data

			return m_fltBattery;
		}
	}
}
