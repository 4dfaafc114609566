/*
 * Read-only header for an event block, prefixed by a double quote. It adds an event type, a float
 * value and an active-high flag after the base channel and date fields.
 */
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class EventBlockHeader : DeltaBlockHeader
    {


        public EventBlockHeader()
            : base("\"")
        {
            // These become indexes 2, 3 and 4, which the accessors below read directly.
            this.Fields.Add(new FieldEventTypeEnum());
            this.Fields.Add(new FieldFloat());
            this.Fields.Add(new FieldFlag());
        }

        public FieldEventTypeEnum EventType
        {
            get
            {
                return (FieldEventTypeEnum)this.Fields[2];
            }
        }

        public FieldFloat EventValue
        {
            get
            {
                return (FieldFloat)this.Fields[3];
            }
        }

        public FieldFlag ActiveHigh
        {
            get
            {
                return (FieldFlag)this.Fields[4];
            }
        }
    }
}
