/*
 * Common read-only base for block headers. It takes the header prefix, uses empty send and
 * response prefixes, and places the channel text at field 0 and the date at field 1. Subclasses
 * append their fields after these two.
 */
using System;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class DeltaBlockHeader : DeltaCommand
    {
        public DeltaBlockHeader(String a_strCommandPrefix)
            : base(a_strCommandPrefix, "", "")
        {
            this.IsReadOnly = true;
            this.Fields.Add(new FieldString());
            this.Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.Date));
        }

        public ChannelIndex Channel
        {
            get
            {
                // The channel is rebuilt from the field's text on every read.
                return ChannelIndex.FromString(this.Fields[0].ToString());
            }
        }

        public DateTime Date
        {
            get
            {
                return ((FieldDateTime)this.Fields[1]).Value;
            }
        }
    }
}
