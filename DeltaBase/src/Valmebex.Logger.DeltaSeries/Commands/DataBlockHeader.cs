/*
 * Read-only header for a data block, prefixed "!". It extends the base channel and date fields
 * with a long time, a logging interval, a data type and units. Parsing is left to the base class,
 * and this override only rejects a header whose interval is OFF.
 */
using System;
using Valmebex.Logger.DeltaSeries.Fields;
using Valmebex.Logger.DeltaSeries.ErrorReporting;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class DataBlockHeader : DeltaBlockHeader
    {
        public DataBlockHeader()
            : base("!")
        {
            // Added after the base constructor's two fields, so these sit at indexes 2 to 5 in
            // this order, which the accessors below rely on.
            this.Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.LongTime));
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldDataType());
            this.Fields.Add(new FieldUnits());
        }

        public DateTime Time
        {
            get
            {
                return ((FieldDateTime)this.Fields[2]).Value;
            }
        }

        public TimeInterval Interval
        {
            get
            {
                return ((FieldTimeInterval)this.Fields[3]).Value;
            }
        }

        public FieldDataType ChannelDescriptionEnum
        {
            get
            {
                return (FieldDataType)this.Fields[4];
            }
        }

        public FieldUnits UnitsEnumerator
        {
            get
            {
                return (FieldUnits)this.Fields[5];
            }
        }

        protected override bool OnParse(string strCommand, out CommandFormatErrorReport error)
        {
            bool success = base.OnParse(strCommand, out error);
            // The OFF check runs only after a successful base parse, so Interval holds parsed
            // data. A success is then turned into a failure with a header-interval error report.
            if (success && Interval == TimeInterval.OFF)
            {
                error = new HeaderTimeIntervalErrorReport(strCommand, this);
                return false;
            }
            return success;
        }
    }
}
