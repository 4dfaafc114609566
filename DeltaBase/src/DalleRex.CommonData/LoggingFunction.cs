using System;
using System.Collections;

namespace DalleRex.CommonData
{
    /// <summary>
    /// A logged data set handed to the calling program: what was logged, where, how often, and the readings.
    /// </summary>
    public class LoggingFunction
    {
        /// <summary>
        /// The reading that stands for "no value".
        /// </summary>
        public const double NO_VALUE = double.MinValue;

        /// <summary>
        /// Holds boxed doubles, already converted into DataUnits.
        /// </summary>
        private readonly ArrayList m_Readings = new ArrayList();

        public string SiteName { get; set; }

        public string Name { get; set; }

        public TimeSpan DataInterval { get; set; }

        public LoggingFunctionType Type { get; set; }

        public ReadingsType ReadingsType { get; set; }

        public DataUnitsType DataUnits { get; set; }

        /// <summary>
        /// Gets the time of the first reading.
        /// </summary>
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// Gets the readings in DataUnits, one each DataInterval from StartTime.
        /// </summary>
        public ArrayList Readings
        {
            get { return m_Readings; }
        }

        /// <summary>
        /// Appends a block of readings that starts at a time, converting them from their units into DataUnits.
        /// </summary>
        public void AddLoggedDataBlock(DateTime start, ArrayList readings, DataUnitsEnum units)
        {
            // StartTime comes from the first block only, and later block starts are ignored.
            // Blocks must therefore follow on in order for Readings to match DataInterval.
            if (m_Readings.Count == 0)
            {
                StartTime = start;
            }
            foreach (object reading in readings)
            {
                // A reading must convert to double. A null reading becomes 0.
                double value = Convert.ToDouble(reading);
                // With DataUnits unset, readings stay in the block's own units.
                m_Readings.Add(DataUnits == null ? value : DataUnitsType.ConvertUnits(value, units, DataUnits.Unit));
            }
        }
    }
}
