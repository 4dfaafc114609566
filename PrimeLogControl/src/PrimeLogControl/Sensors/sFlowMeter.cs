/*
 * Describes one selectable flow meter by its sensor number, a localized description, a default
 * FCAL, m and c values and a meter-configuration byte. The static Meters list builds every known
 * meter with localized names each time it is read.
 */
using System;
using System.Resources;
using System.Reflection;

namespace DalleRex.PrimeLogControl.Sensors
{
	public class sFlowMeter
	{
		private string m_strSensDesc;
		private float m_fltDefFCAL;//the default FCAL for this sensor
		private UInt16 m_untM1;
		private UInt16 m_untC1;
		private byte m_bytMeterConfig;
		/// <summary>
		/// Stored by the constructor and readable but not settable through its property, unlike the
		/// other values.
		/// </summary>
		private int m_SensorNumber;

		/// <summary>
		/// The first argument becomes SensorNumber; the remaining arguments are stored in the order
		/// they are passed.
		/// </summary>
		public sFlowMeter(int sensorNumber, string a_strSensDec, float a_fltDefFCAL, UInt16 a_untM1, UInt16 a_untC1, byte a_bytMeterConfig)
		{
			m_strSensDesc = a_strSensDec;
			m_fltDefFCAL = a_fltDefFCAL;
			m_untM1 = a_untM1;
			m_untC1 = a_untC1;
			m_bytMeterConfig = a_bytMeterConfig;
			m_SensorNumber = sensorNumber;
		}	

		public string SensorDescription
		{
			get { return m_strSensDesc; }
			set { m_strSensDesc = value; }
		}

		public float DefaultFCAL
		{
			get { return m_fltDefFCAL; }
			set { m_fltDefFCAL = value; }
		}

		public UInt16 m
		{
			get { return m_untM1; }
			set { m_untM1 = value; }
		}

		public UInt16 c
		{
			get { return m_untC1; }
			set { m_untC1 = value; }
		}
		
		public byte MeterConfig
		{
			get { return m_bytMeterConfig; }
			set { m_bytMeterConfig = value; }
		}

		#region Overrides of Object
		/// <summary>
		/// Returns the description, so a list control bound to these objects shows the localized
		/// name, or null if the resource key was missing.
		/// </summary>
		public override String ToString()
		{
			return SensorDescription;	
		}
		#endregion

		public int SensorNumber
		{
			get { return m_SensorNumber; }
		}

		/// <summary>
		/// Returns the Flow sensors for the Prime Mag. Note: Unlike a lot of
		/// the "abstract" data in PrimeLogControl, this data is not derived
		/// from enumerations, mainly because it doesn't seem to be used outside
		/// of PrimeLogConfig. Noting too that PrimeLogCOnfig normally doesn't
		/// get used in the Flow Monitors anyway.
		/// </summary>
		public static sFlowMeter[] Meters
		{
			get
			{
                // Each read creates a new ResourceManager and new objects, so changes made through
                // the setters do not carry over to the next read of Meters.
                ResourceManager objRes = new ResourceManager("PrimeLogControl.Language", Assembly.GetExecutingAssembly());
				// Sensor numbers run from 1 to 26 but are not in array order: 25 follows 7 and 26
				// comes last. A stored sensor should therefore be found by SensorNumber, not by
				// array position. Every entry in this table has c set to 0.
				sFlowMeter[] arrFlowMeters = new sFlowMeter[]
				{
					new sFlowMeter(1, objRes.GetString("srGeneralContactClosure"), 10.0f, 3200, 0, 8),      
					new sFlowMeter(2, objRes.GetString("srKentPSM"), 0.5f, 3200, 0, 8),						//Kent
					new sFlowMeter(3, objRes.GetString("srKentMSM"), 1.0f, 3200, 0, 8),
					new sFlowMeter(4, objRes.GetString("srKentLRPPU10"), 10.0f, 3200, 0, 8),
					new sFlowMeter(5, objRes.GetString("srKentHRPPU100"), 1.0f, 457, 0, 9),
					new sFlowMeter(6, objRes.GetString("srKent4000ReedSwitch"), 100.0f, 3200, 0, 8),
					new sFlowMeter(7, objRes.GetString("srKentBPG20"), 1.0f, 320, 0, 66),
					new sFlowMeter(25, objRes.GetString("srPR7"), 1.0f, 320, 0, 66),
					new sFlowMeter(8, objRes.GetString("srABBAquamaster"), 1.0f, 640, 0, 17),							//ABB
					new sFlowMeter(9, objRes.GetString("srABBAquamag"), 1.0f, 32, 0, 17),
					new sFlowMeter(10, objRes.GetString("srABBAquaprobe"), 1.0f, 32, 0, 17),
					new sFlowMeter(11, objRes.GetString("srABBMagmaster"), 1.0f, 32, 0, 17),
					new sFlowMeter(12, objRes.GetString("srSocamMeineckeOPTO06"), 10.0f, 533, 0, 10),	  	//Socam-Meinecke
					new sFlowMeter(13, objRes.GetString("srSocamMeineckeK01"), 100.0f, 3200, 0, 8),
					new sFlowMeter(14, objRes.GetString("srSocamMeineckeK505R"), 0.5f, 3200, 0, 8),
					new sFlowMeter(15, objRes.GetString("srSocamMeineckeK510"), 1.0f, 3200, 0, 8),
					new sFlowMeter(16, objRes.GetString("srSocamMeineckeR02.2"), 100.0f, 3200, 0, 8),
					new sFlowMeter(17, objRes.GetString("srSocamMeineckeRD022"), 100.0f, 3200, 0, 8),
					new sFlowMeter(18, objRes.GetString("srSocamMeineckeOD06"), 10.0f, 533, 0, 10),
					new sFlowMeter(19, objRes.GetString("srSocamMeineckeOD07"), 10.0f, 533, 0, 18),
					new sFlowMeter(20, objRes.GetString("srSchlumbergerTLOS"), 1.0f, 160, 0, 10),			 //Schlumberger
					new sFlowMeter(21, objRes.GetString("srSchlumbergerS"), 1.0f, 3200, 0, 8),
					new sFlowMeter(22,objRes.GetString("srSchlumbergerHF"), 1.0f, 3200, 0, 66),
					new sFlowMeter(23, objRes.GetString("srSchlumbergerLF"), 100.0f, 3200, 0, 8),
					new sFlowMeter(24, objRes.GetString("srPrimeProbe2"), 1.0f, 1000, 0, 17),
					new sFlowMeter(26, objRes.GetString("srPrimeMag"), 1.0f, 1000, 0, 17)
				};
				return arrFlowMeters;
			}
		}
	}
}
