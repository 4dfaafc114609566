/*
 * Turns an analogue sensor's calibration, application and logging-function settings into the
 * logger's byte layout, writing each value at a fixed offset held in an m_int field.
 * PackDataAnalogueSensor picks which offsets to fill from the sensor type and the application,
 * then reads the channel's four logging functions through GetLoggerData. Floats and integers are
 * copied in the host's byte order as BitConverter gives them, and ByteArrayToFloat reads floats
 * back the same way. FormUtilities fills combo and list boxes from string arrays, and the static
 * fields hold the float sentinels that sensor conversions return for missing, under-range and
 * over-range readings.
 */
using System;
using System.Windows.Forms;
using DalleRex.PrimeLogControl.Sensors;
using DalleRex.PrimeLogControl;

namespace DalleRex.PrimeLogControl
{
    /// <summary>
    /// Holds a pair of doubles with no logic of its own.
    /// </summary>
    public class doubleLookup
    {
        public double Param1, Param2;

        public doubleLookup(double a_dblParam1, double a_dblParam2)
        {
            Param1 = a_dblParam1;
            Param2 = a_dblParam2;
        }
    }

    public class FormUtilities
    {
        //Used to add items to the passed combobox
        public FormUtilities()
        {
        }

        /// <summary>
        /// Appends without clearing, so calling twice duplicates the items. A count above the array
        /// length throws IndexOutOfRangeException, and a negative count throws OverflowException
        /// when the array is sized.
        /// </summary>
        public void AddComboItems(int a_intNoOfItems, string[] a_strItemString, ComboBox a_cmbComboBox)
        {
            object[] objItems = new Object[a_intNoOfItems];
            int intCounter;

            for (intCounter = 0; intCounter <= a_intNoOfItems - 1; intCounter++)
            {
                objItems[intCounter] = a_strItemString[intCounter];
                a_cmbComboBox.Items.Add(objItems[intCounter]);
            }
        }

        /// <summary>
        /// Kept for compatibility
        /// Adds the items to the comboBox passed in.
        /// </summary>
        /// <param name="a_intNoOfItems"></param>
        /// <param name="a_strItemString"></param>
        /// <param name="a_cmbComboBox"></param>
        /// <remarks>Not thread safe. Must be used from the UI thread</remarks>
        public void addComboItems(int a_intNoOfItems, string[] a_strItemString, ComboBox a_cmbComboBox)
        {
            // Behaves exactly like AddComboItems: it appends the first a_intNoOfItems strings
            // without clearing the box.
            object[] objItems = new Object[a_intNoOfItems];
            int counter;

            for (counter = 0; counter <= a_intNoOfItems - 1; counter++)
            {
                objItems[counter] = a_strItemString[counter];
                a_cmbComboBox.Items.Add(objItems[counter]);
            }
        }

        /// <summary>
        /// Adds the items array to the combo box passed in
        /// </summary>
        /// <param name="noOfItems"></param>
        /// <param name="itemString"></param>
        /// <param name="comboBox"></param>
        public void setComboItems(int noOfItems, string[] itemString, ComboBox comboBox)
        {
            // Clearing first makes this a replace, not an append, so a count of zero or less
            // leaves the box empty rather than unchanged.
            comboBox.Items.Clear();

            if (noOfItems <= 0)
                return;

            object[] objItems = new Object[noOfItems];
            int counter;

            for (counter = 0; counter <= noOfItems - 1; counter++)
            {
                objItems[counter] = itemString[counter];
                comboBox.Items.Add(objItems[counter]);
            }
        }

        /// <summary>
        /// Adds the items passed in to the list box.
        /// </summary>
        /// <param name="noOfItems"></param>
        /// <param name="itemString"></param>
        /// <param name="listBox"></param>
        public void SetListItems(int noOfItems, string[] itemString, ListBox listBox)
        {
            // Follows the same replace rule as setComboItems, for a ListBox: the old items are
            // removed even when nothing new is added.
            listBox.Items.Clear();
           
            if (noOfItems <= 0)
                return;

            object[] objItems = new Object[noOfItems];
            int counter;

            for (counter = 0; counter <= noOfItems - 1; counter++)
            {
                objItems[counter] = itemString[counter];
                listBox.Items.Add(objItems[counter]);
            }
        }
    }

    public partial class Logger
    {
        /// <summary>
        /// a_bytSource must reach every offset written. sensor.Sensor must be the class matching
        /// its enType, and sensor.Application the class matching ApplicationInt, because both are
        /// cast without checks and a mismatch throws InvalidCastException. Convert.ToByte throws
        /// OverflowException for values outside 0 to 255, so indices, measurement types and
        /// intervals must fit in a byte.
        /// </summary>
        private void PackDataAnalogueSensor(Byte[] a_bytSource, AnalogueSensor sensor, int Channel)
        {
            LoggerData cldData1 = null;

            // Setup bytes for byte array which identify the sensor type
            a_bytSource[m_intSensor] = Convert.ToByte(sensor.SensorIndex);
            a_bytSource[m_intMeasType2] = Convert.ToByte(LoggChannel[Channel].MeasType);
            a_bytSource[m_intApplication2] = Convert.ToByte(Convert.ToInt32(sensor.ApplicationInt));

            // Add Data to byte array depending on the Sensor Type
            switch (sensor.Sensor.enType)
            {
                // Transducer values are read through the base AnalogueSensorType properties,
                // except NonLinear, which needs the TransducerSensor cast. Each float fills four
                // bytes from its offset.
                case enAnaSensType.SENSTYPE_TRANSDUCER:
                    FloatToByteArray(ref a_bytSource, sensor.Sensor.PCAL, m_intPCal);
                    FloatToByteArray(ref a_bytSource, sensor.Sensor.Offset, m_intOffset);
                    FloatToByteArray(ref a_bytSource, sensor.Sensor.GroundLevel, m_intGroundLevel);
                    FloatToByteArray(ref a_bytSource, sensor.Sensor.Range, m_intRange);
                    FloatToByteArray(ref a_bytSource, ((TransducerSensor)sensor.Sensor).NonLinear, m_intNonLinear);
                    break;
                // Current and voltage sensors use separate offset fields (m_intMinScale versus
                // m_intMinScale2, and so on), so the same property lands at a different position
                // for each sensor type.
                case enAnaSensType.SENSTYPE_CURRENT:
                    FloatToByteArray(ref a_bytSource, ((CurrentSensor)sensor.Sensor).Offset, m_intCurrOffset);
                    FloatToByteArray(ref a_bytSource, ((CurrentSensor)sensor.Sensor).MinScale, m_intMinScale);
                    FloatToByteArray(ref a_bytSource, ((CurrentSensor)sensor.Sensor).FullScale, m_intFullScale);
                    break;
                case enAnaSensType.SENSTYPE_VOLTAGE:
                    FloatToByteArray(ref a_bytSource, ((VoltageSensor)sensor.Sensor).Offset, m_intVoltOffset);
                    FloatToByteArray(ref a_bytSource, ((VoltageSensor)sensor.Sensor).MinScale, m_intMinScale2);
                    FloatToByteArray(ref a_bytSource, ((VoltageSensor)sensor.Sensor).FullScale, m_intFullScale2);
                    break;
            }

            // Every GetLoggerData result below is dereferenced, so a null for any of the four
            // logging functions throws NullReferenceException.
            cldData1 = GetLoggerData(Channel, enLogFuncType.FUNC_AVERAGE);

            /*V7.0.16 if has phantom mi, set mi to 255*/
            if (cldData1.PhantomMeasurementInterval != 0)
                a_bytSource[m_intLoggingFunc1MI2] = Convert.ToByte(255);
            else
                a_bytSource[m_intLoggingFunc1MI2] = Convert.ToByte(cldData1.MeasurementInterval);

            a_bytSource[m_intLoggingFunc1Unit2] = Convert.ToByte(
                    cldData1.MeasurementUnits.GetPrimeLogdataUnitIndex(cldData1.MeasurementType));

            // Minimum and maximum store only their interval. Only average and total also store a
            // unit index.
            cldData1 = GetLoggerData(Channel, enLogFuncType.FUNC_MINIMUM);
            a_bytSource[m_intLoggingFunc2MI2] = ((Convert.ToByte(cldData1.MeasurementInterval)));

            cldData1 = GetLoggerData(Channel, enLogFuncType.FUNC_MAXIMUM);
            a_bytSource[m_intLoggingFunc3MI2] = ((Convert.ToByte(cldData1.MeasurementInterval)));

            cldData1 = GetLoggerData(Channel, enLogFuncType.FUNC_TOTAL);
            a_bytSource[m_intLoggingFunc4MI2] = Convert.ToByte(cldData1.MeasurementInterval);
            a_bytSource[m_intLoggingFunc4Unit2] = Convert.ToByte(
                    cldData1.MeasurementUnits.GetPrimeLogdataUnitIndex(cldData1.MeasurementType));

            //Add Data to byte array depending on the application type
            switch (sensor.ApplicationInt)
            {
                // Only the weir, Venturi and polynomial applications have values to write.
                // Pressure, depth, flow, temperature, chlorine and any value not listed leave
                // their bytes as they were.
                case enAnaApp.APP_RECTWEIR:
                    FloatToByteArray(ref a_bytSource, ((RectangularWeir)sensor.Application).Width, m_intWidth);
                    FloatToByteArray(ref a_bytSource, ((RectangularWeir)sensor.Application).CrestHeight, m_intCrestHeight);
                    FloatToByteArray(ref a_bytSource, ((RectangularWeir)sensor.Application).MinHead, m_intMinHead);
                    FloatToByteArray(ref a_bytSource, ((RectangularWeir)sensor.Application).MaxHead, m_intMaxHead);
                    break;
                case enAnaApp.APP_CONSTRECTWEIR:
                    FloatToByteArray(ref a_bytSource, ((ConstrictedRectangularWeir)sensor.Application).ChannelWidth, m_intChannelWidth);
                    FloatToByteArray(ref a_bytSource, ((ConstrictedRectangularWeir)sensor.Application).NotchWidth, m_intNotchWidth);
                    FloatToByteArray(ref a_bytSource, ((ConstrictedRectangularWeir)sensor.Application).CrestHeight, m_intCrestHeight2);
                    FloatToByteArray(ref a_bytSource, ((ConstrictedRectangularWeir)sensor.Application).MinHead, m_intMinHead2);
                    FloatToByteArray(ref a_bytSource, ((ConstrictedRectangularWeir)sensor.Application).MaxHead, m_intMaxHead2);
                    break;
                case enAnaApp.APP_VNOTCHWEIR:
                    FloatToByteArray(ref a_bytSource, ((VNotchWeir)sensor.Application).ChannelWidth, m_intChannelWidth2);
                    FloatToByteArray(ref a_bytSource, ((VNotchWeir)sensor.Application).NotchAngle, m_intNotchAngle);
                    FloatToByteArray(ref a_bytSource, ((VNotchWeir)sensor.Application).CrestHeight, m_intCrestHeight3);
                    FloatToByteArray(ref a_bytSource, ((VNotchWeir)sensor.Application).MinHead, m_intMinHead3);
                    FloatToByteArray(ref a_bytSource, ((VNotchWeir)sensor.Application).MaxHead, m_intMaxHead3);
                    break;
                case enAnaApp.APP_VENTURI:
                    FloatToByteArray(ref a_bytSource, ((VenturiChannel)sensor.Application).ChannelWidth, m_intChannelWidth3);
                    FloatToByteArray(ref a_bytSource, ((VenturiChannel)sensor.Application).CoeffInVel, m_intCoeffInVel);
                    FloatToByteArray(ref a_bytSource, ((VenturiChannel)sensor.Application).CoeffWallFric, m_intCoeffWallFric);
                    FloatToByteArray(ref a_bytSource, ((VenturiChannel)sensor.Application).MinHead, m_intMinHead4);
                    FloatToByteArray(ref a_bytSource, ((VenturiChannel)sensor.Application).MaxHead, m_intMaxHead4);
                    break;
                // The polynomial case writes seven floats, 28 bytes, the most of any application.
                case enAnaApp.APP_POLYNOMIAL:
                    FloatToByteArray(ref a_bytSource, ((PolynomialFormula)sensor.Application).A, m_intA);
                    FloatToByteArray(ref a_bytSource, ((PolynomialFormula)sensor.Application).B, m_intB);
                    FloatToByteArray(ref a_bytSource, ((PolynomialFormula)sensor.Application).C, m_intC);
                    FloatToByteArray(ref a_bytSource, ((PolynomialFormula)sensor.Application).D, m_intD);
                    FloatToByteArray(ref a_bytSource, ((PolynomialFormula)sensor.Application).N, m_intN);
                    FloatToByteArray(ref a_bytSource, ((PolynomialFormula)sensor.Application).MinHead, m_intMinHead5);
                    FloatToByteArray(ref a_bytSource, ((PolynomialFormula)sensor.Application).MaxHead, m_intMaxHead5);
                    break;
                case enAnaApp.APP_PRESSURE:
                    break;
                case enAnaApp.APP_DEPTH:
                    break;
                case enAnaApp.APP_FLOW:
                    break;
                case enAnaApp.APP_TEMPERATURE:
                    break;
                case enAnaApp.APP_CHLORINE:
                    break;
            }

            // GetBytes on an int returns four bytes, and only the first two are stored. On a
            // little-endian host those are the low 16 bits, so 300 (0x012C) is written as 0x2C
            // then 0x01, and numbers above 65535 lose their high bits.
            Byte[] bytDest = new Byte[4];
            bytDest = BitConverter.GetBytes(sensor.SensorNumber);
            a_bytSource[m_intSensorNumber] = bytDest[0];
            a_bytSource[m_intSensorNumber + 1] = bytDest[1];
        }

        /// <summary>
        /// Reads four bytes from a_intStartIndex in host order, undoing FloatToByteArray.
        /// BitConverter throws when fewer than four bytes remain from the start index.
        /// </summary>
        private float ByteArrayToFloat(Byte[] a_bytSource, int a_intStartIndex)
        {

            float fltReturn = BitConverter.ToSingle(a_bytSource,a_intStartIndex);

            return (fltReturn);
        }
    
        /// <summary>
        /// Copies one byte per char. a_bytDest must be at least as long as the source, and a char
        /// above 255 makes Convert.ToByte throw OverflowException.
        /// </summary>
        public void CharArrayToByteArray(ref Byte[] a_bytDest, char[] a_chrSource)
        {
            for (int intCounter = 0; intCounter < a_chrSource.Length; intCounter++)
            {
                a_bytDest[intCounter] = Convert.ToByte(a_chrSource[intCounter]);
            }
        }

        /// <summary>
        /// Writes the float's four bytes from a_intStartIndex onward. The index is a local copy, so
        /// the caller's offset does not move: a start of 10 fills bytes 10 to 13.
        /// </summary>
        private void FloatToByteArray(ref Byte[] a_bytDest, float a_fltSource, int a_intStartIndex)
        {
            Byte[] bytDest = new Byte[4];
            bytDest = BitConverter.GetBytes(a_fltSource);
            for (int intCounter = 0; intCounter < bytDest.Length; intCounter++)
            {
                a_bytDest[a_intStartIndex++] = bytDest[intCounter];
            }
        }

        //NOTE:  This might break in bigendian mode
        private void UInt16ToByteArray(ref Byte[] a_bytDest, UInt16 a_untSource, int a_intStartIndex)
        {
            // GetBytes on a UInt16 returns two bytes, so the loop writes only a_intStartIndex and
            // the byte after it.
            Byte[] bytDest = new Byte[4];
            bytDest = BitConverter.GetBytes(a_untSource);
            for (int intCounter = 0; intCounter < bytDest.Length; intCounter++)
            {
                a_bytDest[a_intStartIndex++] = bytDest[intCounter];
            }
        }

        //NOTE:  This might break in bigendian mode
        private void IntToByteArray(ref Byte[] a_bytDest, int a_intSource, int a_intStartIndex)
        {
            // Writes four bytes from a_intStartIndex, following the same pattern as
            // FloatToByteArray.
            Byte[] bytDest = new Byte[4];
            bytDest = BitConverter.GetBytes(a_intSource);
            for (int intCounter = 0; intCounter < bytDest.Length; intCounter++)
            {
                a_bytDest[a_intStartIndex++] = bytDest[intCounter];
            }
        }

        /// <summary>
        /// These are the single-precision limits held as doubles, and FLOAT_NO_VALUE is a quarter
        /// of FLT_MAX. VoltageSensor returns these very fields, and CalAnalogueValue tests
        /// FLOAT_NO_VALUE with ==. That test matches because the stored value itself is returned,
        /// not a recomputed one.
        /// </summary>
        public static double FLT_MAX = 3.402823466E+38F;
        public static double FLT_MIN = 1.175494351E-38F;
        public static double FLOAT_NO_VALUE = FLT_MAX / 4;
        public static double FLOAT_UNDER_RANGE = FLT_MIN;
        public static double FLOAT_OVER_RANGE = FLT_MAX;

        /// <summary>
        /// These are the signatures for the logger's events. The modem, progress and
        /// logging-function handlers carry their data in the second argument, while disconnect and
        /// idle pass only the sender.
        /// </summary>
        public delegate void ConnectEventHandler(
                    Object sender, ModemStatusEventArgs e);

        public delegate void DiallingEventHandler(
                    Object sender, ModemStatusEventArgs e);

        public delegate void DisconnectEventHandler(
                    Object sender);

        public delegate void IdleEventHandler(
                    Object sender);

        public delegate void LoggingFunctionReadHandler(
                    Object sender, CommonData.LoggingFunction e);

        public delegate void ProgressBarUpdateEventHandler(Object sender,
                                    ProgressBarUpdateEventArgs e);

        public delegate void SendReceiveEventHandler(
                    Object sender, ModemStatusEventArgs e);



    }

}
