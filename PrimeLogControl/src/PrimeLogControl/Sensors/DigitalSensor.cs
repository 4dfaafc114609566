/*
 * Holds the configuration of one digital input: a sensor type, a configuration byte and an
 * application object chosen by SetApplication. The calibration methods and SensorNumber forward to
 * that application object, so SetApplication must have created one before they are used.
 */
using System;
using DalleRex.PrimeLogComms;

namespace DalleRex.PrimeLogControl.Sensors
{
    /// <summary>
    /// Summary description for DigitalSensor.
    /// </summary>
    public class DigitalSensor
    {
		// private data
		static int RAIN_GAUGE = (1 << 2);

        private int m_intSensorType;
		private byte m_bytSensorConfig;
		private CmdHostDigitalInfo.enDigApp m_intApplication;
		private DigitalApplication m_objDigitalApplication;

        #region public properties
        public int SensorType
        {
            get { return m_intSensorType; }
            set { m_intSensorType = value; }
        }

        public Byte SensorConfig
        {
            get { return m_bytSensorConfig; }
            set { m_bytSensorConfig = value; }
        }

        public DigitalApplication Application
        {
            get { return m_objDigitalApplication; }
            set { m_objDigitalApplication = value; }
        }

        public CmdHostDigitalInfo.enDigApp ApplicationInt
        {
            get { return m_intApplication; }
            set { m_intApplication = value; }
        }

        /// <summary>
        /// Only a FlowMeter application carries a sensor number; for any other application, or
        /// none, the getter returns 0 and the setter does nothing.
        /// </summary>
        public int SensorNumber
        {
            get
            {
                if (m_objDigitalApplication is FlowMeter)
                {
                    return ((FlowMeter)m_objDigitalApplication).SensorNumber;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (m_objDigitalApplication is FlowMeter)
                {
                    ((FlowMeter)m_objDigitalApplication).SensorNumber = value;
                }
            }
        }
        #endregion

		#region construction & destruction
		public DigitalSensor()
		{
		}
		#endregion

		// this one is always called last when reading 
		// the configuration from the logger
		public bool SetApplication(CmdHostDigitalInfo.enDigApp a_intApplication)
		{
			// If the application is already set, nothing changes and false is returned. A change
			// replaces the application object with a new instance, discarding its previous
			// settings.
			if (m_intApplication != a_intApplication)
			{
				m_intApplication = a_intApplication;

				switch (a_intApplication)
				{
					case CmdHostDigitalInfo.enDigApp.DIG_FLOW:
						m_objDigitalApplication = new FlowMeter();
						// Flow clears only bit 2 and keeps the rest of the byte, while the other
						// three applications overwrite the whole byte with 4 | 8 = 12.
						m_bytSensorConfig &= (byte)(~RAIN_GAUGE);
						break;
					case CmdHostDigitalInfo.enDigApp.DIG_RAIN:
						m_objDigitalApplication = new RainGauge();
						m_bytSensorConfig = (byte)(RAIN_GAUGE | 8);
						break;
					case CmdHostDigitalInfo.enDigApp.DIG_PUMP:
						m_objDigitalApplication = new Pump();
						m_bytSensorConfig = (byte)(RAIN_GAUGE | 8);
						break;
					case CmdHostDigitalInfo.enDigApp.DIG_OVERFLOW:
						m_objDigitalApplication = new OverflowSensor();
						m_bytSensorConfig = (byte)(RAIN_GAUGE | 8);
						break;
				}
				// An application value not listed updates ApplicationInt but keeps the old object
				// and byte, and still returns true.
				return (true);
			}

			return (false);
		}

        public double CalDigitalValue(uint a_intValue, eCVRNumber a_eCVRNumber)
        {
            // Throws NullReferenceException if no application object has been created.
            return m_objDigitalApplication.CalDigitalValue(a_intValue, a_eCVRNumber);
        }

        public int UnCalDigitalValue(double a_dblValue, eCVRNumber a_eCVRNumber)
        {
            return m_objDigitalApplication.UnCalDigitalValue(a_dblValue, a_eCVRNumber);
        }
    }
}
