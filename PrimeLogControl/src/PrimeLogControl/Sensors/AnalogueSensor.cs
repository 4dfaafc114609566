/*
 * Models one analogue input as two swappable objects. A sensor type (voltage, current, transducer
 * or the plain base) turns a raw reading into a measured value, and an application turns that
 * value into the quantity logged. SetSensor(int) looks the index up in the PLUtility.Instance
 * sensor table, reuses or replaces the sensor-type object, resets its calibration defaults and
 * carries the amplifier gain over. SetApplication swaps the application object when the choice
 * changes. CalAnalogueValue runs the chain from raw reading to sensor to application,
 * UnCalAnalogueValue runs it backwards, and VoltageSensor supplies the voltage conversion both
 * ways.
 */
using System;
using DalleRex.DateTimeControl;
using DalleRex.CommonData;

namespace DalleRex.PrimeLogControl.Sensors
{
    public class AnalogueSensor
    {
        private bool m_bolSensorInternal;
        private Byte m_ucSensorConfig;
        private int m_intSensorIndex;
        private int m_intSensorNumber;
        private enAnaSensType m_intSensorType;
        /// <summary>
        /// Starts as APP_FLOW while m_objApplication starts null. SetApplication treats the null
        /// object as a change, so its first call builds an application even for APP_FLOW.
        /// </summary>
        private enAnaApp m_intApplication = enAnaApp.APP_FLOW;

        private AnalogueSensorType m_objSensorType;
        private AnalogueApplication m_objApplication;

        public bool SensorInternal
        {
            get { return m_bolSensorInternal; }
            set { m_bolSensorInternal = value; }
        }

        public int SensorNumber
        {
            get { return m_intSensorNumber; }
            set { m_intSensorNumber = value; }
        }

        public Byte SensorConfig
        {
            get { return m_ucSensorConfig; }
            set { m_ucSensorConfig = value; }
        }
        
        public int SensorIndex
        {
            get { return m_intSensorIndex; }
            // Setting the index here also recomputes SensorNumber, but leaves the sensor-type
            // object, SensorType, SensorConfig and range as they are. SetSensor(int) updates
            // those, and it assigns the index field directly, taking the number from the sensor
            // table instead.
            set
            {
                m_intSensorIndex = value;
                SensorNumber = PLUtility.Instance.IndexToSensorNumber(value, true);
            }
        }

        public enAnaSensType SensorType
        {
            get { return m_intSensorType; }
            set { m_intSensorType = value; }
        }
        
        public AnalogueApplication Application
        {
            get { return m_objApplication; }
            set { m_objApplication = value; }
        }

        public AnalogueSensorType Sensor
        {
            get { return m_objSensorType; }
            set { m_objSensorType = value; }
        }

        public enAnaApp ApplicationInt
        {
            get { return m_intApplication; }
            set { m_intApplication = value; }
        }

        /// <summary>
        /// -1 marks that no sensor has been chosen yet. SetSensor(int) therefore sees a change and
        /// gives the sensor-type object the default gain of 100 instead of reading a previous one.
        /// </summary>
        public AnalogueSensor()
        {
            m_intSensorIndex  = -1;
            SetSensor(11); 
        }

       
        public AnalogueSensor(int a_intSensType)
        {
            m_intSensorIndex  = -1;
            SetSensor(a_intSensType);
        }

        /// <summary>
        /// Always builds a fresh object, dropping earlier calibration. It leaves SensorType,
        /// SensorIndex and SensorConfig untouched, and any other type gets the plain
        /// AnalogueSensorType.
        /// </summary>
        public void SetSensor(enAnaSensType type)
        {
            switch (type)
            {
                case enAnaSensType.SENSTYPE_VOLTAGE:
                    {
                        Sensor = new VoltageSensor();
                    } break;

                case enAnaSensType.SENSTYPE_CURRENT:
                    {
                        Sensor = new CurrentSensor();
                    } break;

                case enAnaSensType.SENSTYPE_TRANSDUCER:
                    {
                        Sensor = new TransducerSensor();
                    } break;

                default:
                    {
                        Sensor = new AnalogueSensorType();
                    } break;
            }
        }

        /// <summary>
        /// Does nothing when the index is unchanged, so calibration edits survive re-selecting the
        /// same sensor.
        /// </summary>
        public void SetSensor(int a_intSensorIndex)
        {
            if (m_intSensorIndex != a_intSensorIndex)
            {
                float fltAmpGain = 100;
                if(m_intSensorIndex != -1)
                {
                    fltAmpGain = m_objSensorType.AmpGain;
                }
                m_intSensorIndex = a_intSensorIndex;
                m_intSensorType = (enAnaSensType)PLUtility.Instance.AnalogueSensor[a_intSensorIndex].SensorType;
                m_intSensorNumber = PLUtility.Instance.AnalogueSensor[m_intSensorIndex].SensorNumber;
                // This holds the sensor number from IndexToSensorNumber, and it, not the index, is
                // what SensorNumberToRange receives below.
                int intSensorIndex = PLUtility.Instance.IndexToSensorNumber(a_intSensorIndex, true);
                // Clears bits 1 to 4 (mask 0xE1 keeps bits 0, 5, 6 and 7) and puts the type value
                // there. With SensorConfig 0xFF and a type value of 2, the result is 0xE1 | 0x04 =
                // 0xE5.
                SensorConfig = (byte)((SensorConfig & 0xE1) | ((int)m_intSensorType << 1));
                switch (m_intSensorType)
                {
                    case enAnaSensType.SENSTYPE_TRANSDUCER:
                        {
                            
                            // An object of the right class is reused, so fields not reset here
                            // keep their values. An object of another class is replaced by a fresh
                            // one.
                            if(m_objSensorType == null || (m_objSensorType.GetType() != typeof(TransducerSensor)))
                            {
                                m_objSensorType = new TransducerSensor();
                            }

                            // PCAL is 5000 for the two depth sensors and 10000 for every other
                            // transducer.
                            if (a_intSensorIndex == Convert.ToInt32(enAnaSens.DEPTH_150MBAR) ||
                                a_intSensorIndex == Convert.ToInt32(enAnaSens.DEPTH_75MBAR))
                            {
                                m_objSensorType.PCAL = 5000;
                            }
                            else
                            {
                                m_objSensorType.PCAL = 10000;
                            }

                            m_objSensorType.Range = PLUtility.Instance.SensorNumberToRange(intSensorIndex);

                        } break;

                    case enAnaSensType.SENSTYPE_VOLTAGE:
                        {
                            if (m_objSensorType == null || (m_objSensorType.GetType() != typeof(VoltageSensor)))
                            {
                                m_objSensorType = new VoltageSensor();
                            }

                            m_objSensorType.Range = PLUtility.Instance.SensorNumberToRange(intSensorIndex);
                        } break;

                    case enAnaSensType.SENSTYPE_CURRENT:
                        {
                            if (m_objSensorType == null || (m_objSensorType.GetType() != typeof(CurrentSensor)))
                            {
                                m_objSensorType = new CurrentSensor();
                            }

                            // Only the CURRENT_20MA sensor gets an Offset of 400; every other
                            // current sensor gets 0.
                            if (a_intSensorIndex == Convert.ToInt32(enAnaSens.CURRENT_20MA))
                            {
                                m_objSensorType.Offset = 400;
                            }
                            else
                            {
                                m_objSensorType.Offset = 0;
                            }
                            m_objSensorType.Range = PLUtility.Instance.SensorNumberToRange(intSensorIndex);
                        } break;
                }
                // The gain is set after the switch so it lands on whichever object is now current,
                // new or reused. For a type not in the switch, the previous object is kept and
                // receives the gain.
                m_objSensorType.AmpGain = fltAmpGain;
            }
        }

        /// <summary>
        /// Returns true when the application object was rebuilt, which resets its settings, and
        /// false when that application is already set. For a value not in the switch, the enum is
        /// still stored and true returned, but the old object, or null, stays.
        /// </summary>
        public Boolean SetApplication(enAnaApp a_intApplication)
        {

            if (m_intApplication != a_intApplication || m_objApplication == null)
            {
                m_intApplication = a_intApplication;
                switch (a_intApplication)
                {
                    case enAnaApp.APP_PRESSURE:
                        m_objApplication = new PressureApplication();
                        break;

                    case enAnaApp.APP_DEPTH:
                        m_objApplication = new DepthApplication();
                        break;

                    case enAnaApp.APP_RECTWEIR:
                        m_objApplication = new RectangularWeir();
                        break;

                    case enAnaApp.APP_CONSTRECTWEIR:
                        m_objApplication = new ConstrictedRectangularWeir();
                        break;

                    case enAnaApp.APP_VNOTCHWEIR:
                        m_objApplication = new VNotchWeir();
                        break;

                    case enAnaApp.APP_VENTURI:
                        m_objApplication = new VenturiChannel();
                        break;

                    case enAnaApp.APP_POLYNOMIAL:
                        m_objApplication = new PolynomialFormula();
                        break;

                    case enAnaApp.APP_FLOW:
                        m_objApplication = new FlowApplication();
                        break;

                    case enAnaApp.APP_TEMPERATURE:
                        m_objApplication = new TemperatureApplication();
                        break;

                    case enAnaApp.APP_CHLORINE:
                        m_objApplication = new ChlorineApplication();
                        break;

                    case enAnaApp.APP_COLOUR:
                        m_objApplication = new ColourApplication();
                        break;

                    case enAnaApp.APP_TURBIDITY:
                        m_objApplication = new TurbidityApplication();
                        break;

                    case enAnaApp.APP_VOLUME:
                        m_objApplication = new VolumeApplication();
                        break;

                    case enAnaApp.APP_REDOX:
                        m_objApplication = new REDOXApplication();
                        break;

                    case enAnaApp.APP_PH:
                        m_objApplication = new PHApplication();
                        break;

                    case enAnaApp.APP_DISSOLVED_OXYGEN:
                        m_objApplication = new DissolvedOxygenApplication();
                        break;
                    case enAnaApp.APP_CONDUCTIVITY:
                        m_objApplication = new ConductivityApplication();
                        break;

                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public double CalAnalogueValue(uint a_intValue, Boolean a_bolUseOffset, Boolean a_bolGrndLevel)
        {
            
            // The sensor type converts the raw reading first; a_bolGrndLevel is used only in this
            // step.
            double dblReturn = m_objSensorType.CalPressureValue(a_intValue, a_bolUseOffset, a_bolGrndLevel);
            // Only the no-value sentinel returns early. The under- and over-range sentinels
            // continue through the steps below.
            if(dblReturn == Logger.FLOAT_NO_VALUE)
            {
                return dblReturn;
            }
            // a_bolUseOffset also decides whether the application step runs; without it, the bare
            // sensor value is returned.
            if (a_bolUseOffset)
            {
                if (m_intApplication != enAnaApp.APP_DEPTH)
                {
                    int intIndex = SensorIndex;
                    // For sensor indices 0 to 4 outside the depth application, the value is first
                    // divided by 1000, so 2500 reaches the application as 2.5.
                    if (intIndex == 0
                        || intIndex == 1
                        || intIndex == 2
                        || intIndex == 4
                        || intIndex == 3)
                    {
                        dblReturn = dblReturn / 1000;
                    }
                }
                
                return m_objApplication.CalAppValue(dblReturn);
            }
            return dblReturn;
        }

        public Int32 UnCalAnalogueValue(double a_dblValue, Boolean a_bolUseOffset, Boolean a_bolGrndLevel)
        {
            // Undoes the application first and then the sensor type, reversing CalAnalogueValue's
            // order. This runs whatever a_bolUseOffset says and has no step matching the division
            // by 1000.
            a_dblValue = m_objApplication.UnCalAppValue(a_dblValue);
            return m_objSensorType.UnCalPressureValue(a_dblValue, a_bolUseOffset, a_bolGrndLevel);
        }
    }

    /// <summary>
    /// Converts a raw voltage reading using a gain and offset counted in sixteenths and an input
    /// impedance, then maps the result linearly onto the MinScale to FullScale span.
    /// </summary>
    public class VoltageSensor : AnalogueSensorType
    {
        private float m_fltMinScale;
        /// <summary>
        /// By default FullScale 100 gives a 0 to 100 span, and a gain of 16 makes the gain factor
        /// gain/16 equal to 1.
        /// </summary>
        private float m_fltFullScale = 100.0f;
        private uint m_uiVoltGain = 16;
        private uint m_uiVoltImp = 1;
        private uint m_uiVoltOffset;

        public float MinScale
        {
            get { return m_fltMinScale; }
            set { m_fltMinScale = value; }
        }

        public float FullScale
        {
            get { return m_fltFullScale; }
            set { m_fltFullScale = value; }
        }

        public uint VoltGain
        {
            get { return m_uiVoltGain; }
            set { m_uiVoltGain = value; }
        }

        public uint VoltImpendance
        {
            get { return m_uiVoltImp; }
            set { m_uiVoltImp = value; }
        }

        public uint VoltOffset
        {
            get { return m_uiVoltOffset; }
            set { m_uiVoltOffset = value; }
        }

        /// <summary>
        /// Range 100 makes (int)(Range*10) equal 1000, which no case in the conversion matches, so
        /// no final division applies until Range changes.
        /// </summary>
        public VoltageSensor():base(enAnaSensType.SENSTYPE_VOLTAGE)
        {
            Range = 100;
            Offset = 0;
        }

        public VoltageSensor(float a_fltRange, float a_fltOffset, float a_fltAmpGain)
            : base(enAnaSensType.SENSTYPE_VOLTAGE)
        {
            Range = a_fltRange;
            Offset = a_fltOffset;
            AmpGain = a_fltAmpGain;
        }

        public VoltageSensor(float a_fltRange, float a_fltFullScale, float a_fltOffset, uint a_uiVoltGain,
                             uint a_uiVoltImp, uint a_uiVoltOffset):base(enAnaSensType.SENSTYPE_VOLTAGE)
        {
            Range 			= a_fltRange;
            m_fltFullScale 	= a_fltFullScale;
            Offset 			= a_fltOffset;
            m_uiVoltGain 	= a_uiVoltGain;
            m_uiVoltImp 	= a_uiVoltImp;
            m_uiVoltOffset 	= a_uiVoltOffset;
        }

       
        override public double CalPressureValue(uint a_intValue, Boolean a_bolUseOffset, Boolean a_bolGrndLevel)
        {
            // The low 16 bits are checked first against three fixed raw codes, which map straight
            // to the Logger sentinels without scaling.
            if ((a_intValue &0xFFFF) == 33410)
            {
                return Logger.FLOAT_NO_VALUE;
            }
            else if ((a_intValue & 0xFFFF) == 33153)
            {
                return Logger.FLOAT_UNDER_RANGE;
            }
            else if ((a_intValue & 0xFFFF) == 32639)
            {
                return Logger.FLOAT_OVER_RANGE;
            }
            double dblReturn;
            
            int intValue = ConvertValue(Convert.ToUInt32(a_intValue));
            dblReturn = Convert.ToDouble(intValue);
            // Gain and offset are divided by 16.0, a double, so no integer division occurs. A gain
            // of 0 yields an infinite or NaN result rather than an exception.
            dblReturn = dblReturn*2;
            dblReturn = dblReturn / (m_uiVoltGain/16.0);
            dblReturn = dblReturn-((m_uiVoltOffset/16.0)*2.0)/(m_uiVoltGain/16.0);

            // Range 1 skips this correction. Any other Range multiplies by 1 +
            // Range×1000/impedance; for example, Range 2 with impedance 1000 gives ×3.
            if (Range != 1)
            {
                dblReturn = dblReturn*(1+((Range*1000)/(double)m_uiVoltImp));
            }
            double fltOffset = Offset/100;


            dblReturn = dblReturn - fltOffset;
            dblReturn = dblReturn * (FullScale - MinScale);
            // Only Range values whose tenfold truncates to 10, 698 or 1870 are divided, by 2, 5 or
            // 10 minus the offset, and the division is skipped when that divisor is 0. Traced with
            // Range 1, gain 16, no offsets, MinScale 0, FullScale 100 and a converted value of
            // 500: 500×2 = 1000, ×100 = 100000, ÷2 = 50000.
            switch ((int)(Range*10))
            {
                case 10: if ((2 - fltOffset) != 0)
                         {
                             dblReturn = dblReturn / (2 - fltOffset); break;
                         } break;
                case 698: if ((5 - fltOffset) != 0)
                          {
                             dblReturn = dblReturn / (5 - fltOffset); break;
                          } break;
                case 1870: if ((10 - fltOffset) != 0)
                           {
                             dblReturn = dblReturn / (10 - fltOffset); break;
                           } break;
            }

            dblReturn = dblReturn + MinScale;
            return dblReturn;

        }

        /// <summary>
        /// Undoes CalPressureValue's steps in reverse order, starting by removing MinScale.
        /// Convert.ToInt32 rounds halves to the nearest even integer and throws OverflowException
        /// for NaN, infinity or values beyond Int32, as happens when FullScale equals MinScale.
        /// </summary>
        public override int UnCalPressureValue(double a_dblValue, Boolean a_bolUseOffset, Boolean a_bolGrndLevel)
        {
            double dblValue;
            dblValue = a_dblValue - MinScale;

            double fltOffset = Offset/100;

            switch ((int)(Range * 10))
            {
                case 10: if ((2 - fltOffset) != 0)
                {
                    dblValue = dblValue * (2 - fltOffset); break;
                } break;
                case 698: if ((5 - fltOffset) != 0)
                          {
                              dblValue = dblValue * (5 - fltOffset); break;
                          } break;
                case 1870: if ((10 - fltOffset) != 0)
                           {
                               dblValue = dblValue * (10 - fltOffset); break;
                           } break;
            }
            dblValue = dblValue / (FullScale - MinScale);

            dblValue = dblValue + fltOffset;
            if(Range != 1)
            {
                dblValue = dblValue / (1 + ((Range * 1000) / (double)m_uiVoltImp));
            }

            dblValue = dblValue + ((m_uiVoltOffset/16.0) *2.0)/(m_uiVoltGain/16.0);
            dblValue = dblValue * (m_uiVoltGain / 16.0);
            dblValue = dblValue / 2;

            return Convert.ToInt32(dblValue);
        }
    }
}
