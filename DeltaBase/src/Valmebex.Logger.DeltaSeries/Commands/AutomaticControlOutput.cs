/*
 * Models the ACO command for one automatic control output as thirteen positional fields, with the
 * output index passed to NumberedCommand. Each property reads or replaces the field object at a
 * fixed index in Fields, so those indices must match the order in which AddFields adds the fields.
 * Both constructors run AddFields. VersionInformation reports a minimum logger version through
 * IVersionLimited.
 */
using System;
using System.Linq;
using System.Security;
using System.Xml.Serialization;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    using Fields;

    /// <summary>
    /// Serializable class for the ACO command
    /// </summary>
    [Serializable]
    public class AutomaticControlOutput : NumberedCommand, IVersionLimited
    {
        #region Properties
        /// <summary>
        /// The Enabled field
        /// </summary>
        public FieldFlag Enabled
        {
            get
            {
                // Casts the field at index 0; if a field of another type sits there, the cast
                // throws InvalidCastException.
                return (FieldFlag)Fields[0];
            }
            set
            {
                // Replaces the field object itself rather than its value, so references taken
                // earlier from the getter no longer point into the command.
                Fields[0] = value;
            }
        }

        /// <summary>
        /// The TriggerChannelID field
        /// </summary>
        public FieldHex TriggerChannelID
        {
            get
            {
                // Index 1 holds a FieldHex for the trigger channel identifier.
                return (FieldHex)Fields[1];
            }
            set
            {
                Fields[1] = value;
            }
        }

        /// <summary>
        /// The EventGate field
        /// </summary>
        public FieldControlOutputEventGate EventGate
        {
            get
            {
                // Index 2 holds the event gate field.
                return (FieldControlOutputEventGate)Fields[2];
            }
            set
            {
                Fields[2] = value;
            }
        }
        /// <summary>
        /// The WindowStart field
        /// </summary>
        public FieldDateTime WindowStart
        {
            get
            {
                // Window start and end are built in AddFields as ShortTime date-time fields, at
                // indices 3 and 4.
                return (FieldDateTime)Fields[3];
            }
            set
            {
                Fields[3] = value;
            }
        }
        /// <summary>
        /// The WindowEnd field
        /// </summary>
        public FieldDateTime WindowEnd
        {
            get
            {
                return (FieldDateTime)Fields[4];
            }
            set
            {
                Fields[4] = value;
            }
        }
        /// <summary>
        /// The SampleInterval field
        /// </summary>
        public FieldTimeInterval SampleInterval
        {
            get
            {
                // SampleInterval and DebounceDelay (index 11) are both FieldTimeInterval, so
                // swapping their positions would still cast without error but would read the wrong
                // values.
                return (FieldTimeInterval)Fields[5];
            }
            set
            {
                Fields[5] = value;
            }
        }
        /// <summary>
        /// The QuanitityThresholdFlag field
        /// </summary>
        public FieldFlag QuanitityThresholdFlag
        {
            get
            {
                return (FieldFlag)Fields[6];
            }
            set
            {
                Fields[6] = value;
            }
        }
        /// <summary>
        /// The Quantity field
        /// </summary>
        public FieldFloat Quantity
        {
            get
            {
                // Quantity, HighThreshold, LowThreshold and Deadband are four consecutive floats
                // at indices 7 to 10.
                return (FieldFloat)Fields[7];
            }
            set
            {
                Fields[7] = value;
            }
        }
        /// <summary>
        /// The HighThreshold field
        /// </summary>
        public FieldFloat HighThreshold
        {
            get
            {
                return (FieldFloat)Fields[8];
            }
            set
            {
                Fields[8] = value;
            }
        }
        /// <summary>
        /// The LowThreshold field
        /// </summary>
        public FieldFloat LowThreshold
        {
            get
            {
                return (FieldFloat)Fields[9];
            }
            set
            {
                Fields[9] = value;
            }
        }
        /// <summary>
        /// The Deadband field
        /// </summary>
        public FieldFloat Deadband
        {
            get
            {
                return (FieldFloat)Fields[10];
            }
            set
            {
                Fields[10] = value;
            }
        }
        /// <summary>
        /// The DebounceDelay field
        /// </summary>
        public FieldTimeInterval DebounceDelay
        {
            get
            {
                return (FieldTimeInterval)Fields[11];
            }
            set
            {
                Fields[11] = value;
            }
        }
        /// <summary>
        /// The ThresholdTriggerMask field
        /// </summary>
        public FieldMultiFlag ThresholdTriggerMask
        {
            get
            {
                return (FieldMultiFlag)Fields[12];
            }
            set
            {
                Fields[12] = value;
            }
        }
        #endregion

        /// <summary>
        /// Only a minimum bound is set here; no maximum is configured.
        /// </summary>
        private VersionInformation vi = new VersionInformation
        {
            HasMin = true,
            MinVersion = DeltaLoggerConstants.WASTE_WATER_VERSION
        };

        /// <summary>
        /// Default ctor
        /// </summary>
        public AutomaticControlOutput()
            : base("ACO", 0)
        {
            // The default index is 0, the same as calling the constructor with 0.
            AddFields();
        }

        /// <summary>
        /// Construct with the index
        /// </summary>
        /// <param name="outputIndex">The index of the automatic control output (from 0)</param>
        public AutomaticControlOutput(int outputIndex)
            : base("ACO", outputIndex)
        {
            AddFields();
        }

        /// <summary>
        /// Add the fields to the command
        /// </summary>
        private void AddFields()
        {
            // Clearing first leaves the list holding exactly these thirteen fields, starting at
            // index 0, whatever it held before, so the property indices line up.
            if (Fields.Count > 0)
            {
                Fields.Clear();
            }

            Fields.Add(new FieldFlag());
            Fields.Add(new FieldHex());
            Fields.Add(new FieldControlOutputEventGate());
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.ShortTime));
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.ShortTime));
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldFlag());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldFloat());
            Fields.Add(new FieldTimeInterval());
            // Index 12, read by ThresholdTriggerMask; adding or reordering entries here shifts
            // every later property index.
            Fields.Add(new FieldMultiFlag(4));
        }

        public VersionInformation VersionInformation
        {
            // Returns the same instance on every call, so a change a caller makes to it applies to
            // this command's version limits.
            get { return vi; }
        }
    }
}
