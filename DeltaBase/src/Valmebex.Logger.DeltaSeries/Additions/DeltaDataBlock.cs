/*
 * Holds one decoded data block: the header it was opened with, the float samples decoded after it,
 * and an optional footer. DeltaFile fills Values and parses the footer. The footer's Parsed event
 * is what sets HasFooter, and StartTime is derived from the header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries.Additions
{
    public class DeltaDataBlock : DeltaBlock
    {
        

        private List<float> m_values = new List<float>();
        private DataBlockFooter m_blockFooter = new DataBlockFooter();
        public bool HasFooter { get; private set; }
        public override DateTime StartTime
        {
            get 
            {
                // Starts from the header date at midnight, adds the header's time of day, then
                // adds one logging interval. For example, a header time of 10:00:00 with a
                // one-minute interval gives 10:01:00 on the header's day.
                DateTime l_start = new DateTime(m_blockHeader.Date.Year, m_blockHeader.Date.Month, m_blockHeader.Date.Day);
                l_start = l_start.Add((m_blockHeader as DataBlockHeader).Time.TimeOfDay);
                l_start = l_start.Add(TimeIntervalClass.ToTimeSpan((m_blockHeader as DataBlockHeader).Interval));

                return l_start;
            }
        }

        public DataBlockHeader Header
        {
            get
            {
                return m_blockHeader as DataBlockHeader;
            }
        }

        public DataBlockFooter Footer
        {
            get
            {
                return m_blockFooter;
            }
        }

        public List<float> Values
        {
            get
            {
                return m_values;
            }
        }

        public DeltaDataBlock(DataBlockHeader a_datablock) : base(a_datablock)
        {
            HasFooter = false;
            // HasFooter only becomes true through this handler, so it stays false until the footer
            // object raises Parsed.
            m_blockFooter.Parsed += new EventHandler<CommandParsedEventArgs>(m_blockFooter_Parsed);
        }

        void m_blockFooter_Parsed(object sender, CommandParsedEventArgs e)
        {
            HasFooter = true;
        }

        /// <summary>
        /// Converts the values from float to doubles.
        /// </summary>
        /// <returns></returns>
        public double[] ConvertToDoubles()
        {
            // Builds a new double array each call, so later changes to Values do not affect an
            // array already returned.
            return Values.ConvertAll<double>(new Converter<float, double>(FloatToDouble)).ToArray();
        }

        private static double FloatToDouble(float value)
        {
            return (double)value;
        }        
    }
}
