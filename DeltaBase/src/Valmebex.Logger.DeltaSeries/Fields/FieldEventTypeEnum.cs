using System;
using DalleRex.CommonData;


namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// Stored as a byte. The new Value and OriginalValue only hide the base members, so code
    /// holding a FieldUInt8 reference sees the raw byte.
    /// </summary>
    public class FieldEventTypeEnum : FieldUInt8
    {
        /// <summary>
        /// Gets or sets the value of this field (Actual value in the object)
        /// </summary>
        public new EventDataBlockTypes Value
        {
            get { return (EventDataBlockTypes)base.Value; }
            set { base.Value = (Byte)value; }
        }

        /// <summary>
        /// Gets or sets the value of this field to pass to the logger.
        /// </summary>
        public new EventDataBlockTypes OriginalValue
        {
            get { return (EventDataBlockTypes)base.OriginalValue; }
            set { base.Value = (Byte)value; }
        }
    }
}
