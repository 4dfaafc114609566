/*
 * Describes one analogue sensor option (number, sensor type, display text, range and application
 * group) and supplies the full list of options through the static Sensors property. Sensors builds
 * a new 26-entry array on every read and picks one of two tables by calling
 * ADSUtilities.IsADSVersion(). In the ADS table the pressure and depth entries get their
 * description and range from a converted PSI value. In the other table those entries use localized
 * text, with ranges either converted to metres or set as fixed literals. Entries 19 to 25 are the
 * same in both tables.
 */
using System;
using DalleRex.CommonData;
using System.Resources;
using DalleRex.PrimeLogComms;
using Valmebex.Utilities;

namespace DalleRex.PrimeLogControl.Sensors
{
	/// <summary>
	/// Summary description for sAnalogueSensor.
	/// </summary>
	public class sAnalogueSensor
	{
		/// <summary>
		/// Holds either an enAnRange or an enSens value cast to int, because the Sensors table
		/// mixes both enums. Whether numbers are unique across the table depends on the values of
		/// those two enums.
		/// </summary>
		private int					m_intSensorNumber;
		/// <summary>
		/// Holds an enSens value even though the name prefix suggests an int. In the tables it is
		/// SENS_VOLTAGE, SENS_CURRENT or SENS_TRANSDUCER.
		/// </summary>
		private enSens				m_intSensorType;
		/// <summary>
		/// Returned by ToString, so whatever is stored here is what a list or combo box bound to
		/// these objects displays.
		/// </summary>
		private string				m_strSensorDescription;
		/// <summary>
		/// Full-scale value for the sensor. In the ADS table, pressure and depth entries store the
		/// PSI figure shown in the description. In the other table, depth entries store a value
		/// converted to metres and pressure entries store fixed literals.
		/// </summary>
		private float				m_fltRange;
		/// <summary>
		/// Group used to classify the sensor, such as depth transducer, pressure transducer,
		/// voltage/current or chlorine.
		/// </summary>
		private sAppGroup.enAppGroup m_enAppGroup;
		/// <summary>
		/// Stores the arguments as given without any checks. A null description is accepted, and
		/// ToString would then return null.
		/// </summary>
		public sAnalogueSensor(
			int					a_intSensorNumber,
			enSens				a_intSensorType,
			string				a_strSensorDescription,
			float				a_fltRange,
			sAppGroup.enAppGroup a_enAppGroup)
		{
			m_intSensorNumber = a_intSensorNumber;
			m_intSensorType = a_intSensorType;
			m_strSensorDescription = a_strSensorDescription;
			m_fltRange = a_fltRange;
			m_enAppGroup = a_enAppGroup;
		}

		/// <summary>
		/// Returns the description rather than the type name, so the object can be placed directly
		/// into UI lists. The text is whatever the resource lookup or format call produced when the
		/// table was built.
		/// </summary>
		public override string ToString()
		{
			return SensorDescription;
		}

		#region Accessors
		/// <summary>
		/// Every accessor has a public setter, so entries are mutable. Changes only affect the
		/// instance in hand, because Sensors hands out a newly built array each time.
		/// </summary>
		public int SensorNumber
		{
			get
			{
				return m_intSensorNumber;
			}
			set
			{
				m_intSensorNumber = value;
			}
		}

		/// <summary>
		/// Callers can use this to tell voltage, current and transducer inputs apart. The same
		/// enAnRange number appears with a different sensor type depending on which table was
		/// built.
		/// </summary>
		public enSens SensorType
		{
			get
			{
				return m_intSensorType;
			}
			set
			{
				m_intSensorType = value;
			}
		}

		public string SensorDescription
		{
			get
			{
				return m_strSensorDescription;
			}
			set
			{
				m_strSensorDescription = value;
			}
		}

		/// <summary>
		/// Read back by callers as the sensor's full scale. Its unit depends on which table
		/// produced the entry, so values from the two tables cannot be compared directly.
		/// </summary>
		public float Range
		{
			get
			{
				return m_fltRange;
			}
			set
			{
				m_fltRange = value;
			}
		}

		public sAppGroup.enAppGroup AppGroup
		{
			get
			{
				return m_enAppGroup;
			}
			set
			{
				m_enAppGroup = value;
			}
		}
		#endregion
		
		#region Definitions
		/// <summary>
		/// Every read allocates a ResourceManager, 26 new objects and performs the unit conversions
		/// again. Callers that index into the list repeatedly should keep the array they received.
		/// Both branches put the same sensor number at the same index, so an index picks the same
		/// physical sensor whichever table is active.
		/// </summary>
		static public sAnalogueSensor[] Sensors
		{
			get
			{
				// A new manager is created here on each call rather than shared.
				// ResourceManager.GetString returns null for a missing key, and String.Format
				// throws ArgumentNullException when given a null format string.
				ResourceManager resources = new ResourceManager("PrimeLogControl.Language",System.Reflection.Assembly.GetExecutingAssembly());
				// Always assigned by one of the two branches below, so the property never returns
				// null.
				sAnalogueSensor[] Result = null;
				// The result of this call decides the whole table: PSI-based labels and
				// SENS_VOLTAGE types, or metric ranges with SENS_TRANSDUCER types.
				if(ADSUtilities.IsADSVersion())
				{
					// Carries each converted value from the format call to the range argument. C#
					// evaluates arguments left to right, so the assignment inside String.Format
					// runs before Convert.ToSingle(dval) reads it. Description and Range therefore
					// always show the same number. For example, a converted value of 1.0877 is
					// shown as "1.09" followed by the localized text, while Range keeps the
					// unrounded float.
					double dval = 0;
					sAnalogueSensor[] r = new sAnalogueSensor[26];
					// The first four entries convert from millibar. They use the depth transducer
					// text and the AG_DEPTHTRANS group.
					r[0] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_75,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}",
						(dval = DataUnitsType.ConvertUnits(75, DataUnitsEnum.PRES_UNIT_MBAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIDepthTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_DEPTHTRANS);
					r[1] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_150,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}",
						(dval = DataUnitsType.ConvertUnits(150, DataUnitsEnum.PRES_UNIT_MBAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIDepthTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_DEPTHTRANS);
					r[2] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_350,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}",
						(dval = DataUnitsType.ConvertUnits(350, DataUnitsEnum.PRES_UNIT_MBAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIDepthTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_DEPTHTRANS);
					r[3] = new sAnalogueSensor(
						(int)enAnRange.AN_DEPTH_700,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(700, DataUnitsEnum.PRES_UNIT_MBAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIDepthTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_DEPTHTRANS);
					// This entry converts from bar instead of millibar but still belongs to the
					// depth group. From index 5 on, entries switch to the pressure transducer text
					// and the AG_PRESTRANS group.
					r[4] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_1,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(1, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIDepthTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_DEPTHTRANS);
					// Each pressure entry repeats the same pattern with only the bar rating
					// changing. The position in this array must match the position of the same
					// enAnRange value in the other table.
					r[5] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_1_5,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(1.5, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[6] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_2,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(2, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[7] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_3,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(3, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[8] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_3_5,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(3.5, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[9] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_5,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(5, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[10] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_7,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(7, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[11] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_10,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(10, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[12] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_15,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(15, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[13] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_16,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(16, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[14] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_20,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(20, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[15] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_25,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(25, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[16] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_30,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(30, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[17] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_35,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(35, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[18] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_60,
						enSens.SENS_VOLTAGE,
						String.Format("{0:F2} {1}", 
						(dval = DataUnitsType.ConvertUnits(60, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_PSI)),
						resources.GetString("srPSIPressureTransducer")),
						Convert.ToSingle(dval),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					// From here on, sensor numbers come from enSens rather than enAnRange. Range
					// is a fixed literal that is not derived from the maximum shown in the
					// description; for example, this 2 V entry stores 1.
					r[19] = new sAnalogueSensor(
						(int)enSens.SENS_TTA_VOLT_2V,
						enSens.SENS_VOLTAGE,
						String.Format(resources.GetString("srVoltageNVmax"), 2),
						Convert.ToSingle(1),
						sAppGroup.enAppGroup.AG_VOLTCURR);
					r[20] = new sAnalogueSensor(
						(int)enSens.SENS_TTA_VOLT_5V,
						enSens.SENS_VOLTAGE,
						String.Format(resources.GetString("srVoltageNVmax"), 5),
						Convert.ToSingle(69.8),
						sAppGroup.enAppGroup.AG_VOLTCURR);
					r[21] = new sAnalogueSensor(
						(int)enSens.SENS_TTA_VOLT_10V,
						enSens.SENS_VOLTAGE,
						String.Format(resources.GetString("srVoltageNVmax"), 10),
						Convert.ToSingle(187),
						sAppGroup.enAppGroup.AG_VOLTCURR);
					// The current entries use SENS_CURRENT and take ready-made resource strings
					// with no formatting. Their Range equals the milliamp figure in the resource
					// key name.
					r[22] = new sAnalogueSensor(
						(int)enSens.SENS_TTA_CURR_10MA,
						enSens.SENS_CURRENT,
						resources.GetString("srCurrent010mA"),
						Convert.ToSingle(10),
						sAppGroup.enAppGroup.AG_VOLTCURR);
					r[23] = new sAnalogueSensor(
						(int)enSens.SENS_TTA_CURR_20MA,
						enSens.SENS_CURRENT,
						resources.GetString("srCurrent420mA"),
						Convert.ToSingle(20),
						sAppGroup.enAppGroup.AG_VOLTCURR);
					// The chlorine entries are SENS_VOLTAGE sensors with a Range of 1 and their
					// own AG_CHLORINE group.
					r[24] = new sAnalogueSensor(
						(int)enSens.SENS_PRIMECENCE_1PT_CLC,
						enSens.SENS_VOLTAGE,
						resources.GetString("srPrimeCenseChlorine1pt"),
						Convert.ToSingle(1),
						sAppGroup.enAppGroup.AG_CHLORINE);
					r[25] = new sAnalogueSensor(
						(int)enSens.SENS_PRIMECENCE_2PT_CLC,
						enSens.SENS_VOLTAGE,
						resources.GetString("srPrimeCenseChlorine2pt"),
						Convert.ToSingle(1),
						sAppGroup.enAppGroup.AG_CHLORINE);
					// Passes the ADS table out to the shared return below.
					Result = r; 
				}
				else
				{
					// Same size and index layout as the ADS table, so index-based lookups behave
					// the same in either mode.
					sAnalogueSensor[] r = new sAnalogueSensor[26];
					// The depth entries convert their millibar or bar rating to PRES_UNIT_METRES,
					// and the description comes from a per-rating resource key.
					r[0] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_75,
						enSens.SENS_TRANSDUCER,
						resources.GetString("sr75mBarDepthTransducer"),
						Convert.ToSingle(DataUnitsType.ConvertUnits(75, DataUnitsEnum.PRES_UNIT_MBAR, DataUnitsEnum.PRES_UNIT_METRES)),
						sAppGroup.enAppGroup.AG_DEPTHTRANS);
					r[1] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_150,
						enSens.SENS_TRANSDUCER,
						resources.GetString("sr150mBarDepthTransducer"),
						Convert.ToSingle(DataUnitsType.ConvertUnits(150, DataUnitsEnum.PRES_UNIT_MBAR, DataUnitsEnum.PRES_UNIT_METRES)),
						sAppGroup.enAppGroup.AG_DEPTHTRANS);
					r[2] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_350,
						enSens.SENS_TRANSDUCER,
						resources.GetString("sr350mBarDepthTransducer"),
						Convert.ToSingle(DataUnitsType.ConvertUnits(350, DataUnitsEnum.PRES_UNIT_MBAR, DataUnitsEnum.PRES_UNIT_METRES)),
						sAppGroup.enAppGroup.AG_DEPTHTRANS);
					r[3] = new sAnalogueSensor(
						(int)enAnRange.AN_DEPTH_700,
						enSens.SENS_TRANSDUCER,
						resources.GetString("sr700mBarDepthTransducer"),
						Convert.ToSingle(DataUnitsType.ConvertUnits(700, DataUnitsEnum.PRES_UNIT_MBAR, DataUnitsEnum.PRES_UNIT_METRES)),
						sAppGroup.enAppGroup.AG_DEPTHTRANS);
					r[4] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_1,
						enSens.SENS_TRANSDUCER,
						resources.GetString("sr1BarDepthTransducer"),
						Convert.ToSingle(DataUnitsType.ConvertUnits(1, DataUnitsEnum.PRES_UNIT_BAR, DataUnitsEnum.PRES_UNIT_METRES)),
						sAppGroup.enAppGroup.AG_DEPTHTRANS);
					// Pressure entries format the bar rating into one shared resource string.
					// String.Format uses the current culture, so 1.5 is shown with that culture's
					// decimal separator. Range is a fixed literal here, not computed with
					// ConvertUnits.
					r[5] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_1_5,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),1.5),
						Convert.ToSingle(15.30),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[6] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_2,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),2),
						Convert.ToSingle(20.40),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[7] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_3,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),3),
						Convert.ToSingle(30.59),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[8] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_3_5,
						enSens.SENS_TRANSDUCER, 
						string.Format(resources.GetString("srNBarPressureTransducer"),3.5),
						Convert.ToSingle(35.70),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[9] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_5,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),5),
						Convert.ToSingle(50.99),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[10] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_7,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),7),
						Convert.ToSingle(71.38),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[11] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_10,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),10),
						Convert.ToSingle(101.97),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[12] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_15,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),15),
						Convert.ToSingle(153),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[13] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_16,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),16),
						Convert.ToSingle(163.15),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[14] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_20,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),20),
						Convert.ToSingle(203.94),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[15] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_25,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),25),
						Convert.ToSingle(254.93),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[16] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_30,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),30),
						Convert.ToSingle(305.91),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					r[17] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_35,
						enSens.SENS_TRANSDUCER,  
						string.Format(resources.GetString("srNBarPressureTransducer"),35),
						Convert.ToSingle(357),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					// The last transducer entry. Index 18 holds AN_PRESSURE_60 in both tables.
					r[18] = new sAnalogueSensor(
						(int)enAnRange.AN_PRESSURE_60,
						enSens.SENS_TRANSDUCER, 
						string.Format(resources.GetString("srNBarPressureTransducer"),60),
						Convert.ToSingle(612),
						sAppGroup.enAppGroup.AG_PRESTRANS);
					// Entries 19 to 25 copy the ADS table exactly. Changing one side without the
					// other would make the same index describe a different sensor depending on the
					// mode.
					r[19] = new sAnalogueSensor(
						(int)enSens.SENS_TTA_VOLT_2V,
						enSens.SENS_VOLTAGE,
						String.Format(resources.GetString("srVoltageNVmax"), 2),
						Convert.ToSingle(1),
						sAppGroup.enAppGroup.AG_VOLTCURR);
					r[20] = new sAnalogueSensor(
						(int)enSens.SENS_TTA_VOLT_5V,
						enSens.SENS_VOLTAGE,
						String.Format(resources.GetString("srVoltageNVmax"), 5),
						Convert.ToSingle(69.8),
						sAppGroup.enAppGroup.AG_VOLTCURR);
					r[21] = new sAnalogueSensor(
						(int)enSens.SENS_TTA_VOLT_10V,
						enSens.SENS_VOLTAGE,
						String.Format(resources.GetString("srVoltageNVmax"), 10),
						Convert.ToSingle(187),
						sAppGroup.enAppGroup.AG_VOLTCURR);
					r[22] = new sAnalogueSensor(
						(int)enSens.SENS_TTA_CURR_10MA,
						enSens.SENS_CURRENT,
						resources.GetString("srCurrent010mA"),
						Convert.ToSingle(10),
						sAppGroup.enAppGroup.AG_VOLTCURR);
					r[23] = new sAnalogueSensor(
						(int)enSens.SENS_TTA_CURR_20MA,
						enSens.SENS_CURRENT,
						resources.GetString("srCurrent420mA"),
						Convert.ToSingle(20),
						sAppGroup.enAppGroup.AG_VOLTCURR);
					r[24] = new sAnalogueSensor(
						(int)enSens.SENS_PRIMECENCE_1PT_CLC,
						enSens.SENS_VOLTAGE,
						resources.GetString("srPrimeCenseChlorine1pt"),
						Convert.ToSingle(1),
						sAppGroup.enAppGroup.AG_CHLORINE);
					r[25] = new sAnalogueSensor(
						(int)enSens.SENS_PRIMECENCE_2PT_CLC,
						enSens.SENS_VOLTAGE,
						resources.GetString("srPrimeCenseChlorine2pt"),
						Convert.ToSingle(1),
						sAppGroup.enAppGroup.AG_CHLORINE);
					// Passes the non-ADS table out to the shared return below.
					Result = r; 
				}
				// Returns a fresh, fully populated array, so callers may modify it without
				// affecting other callers.
				return Result;
			}
		}
		#endregion
	}
}
