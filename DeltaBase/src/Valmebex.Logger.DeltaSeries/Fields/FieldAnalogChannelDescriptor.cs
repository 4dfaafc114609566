using System;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    public class FieldAnalogChannelDescriptor : Field<AnalogueChannelCapability>
    {
        public FieldAnalogChannelDescriptor()

        {
            // Accepted at once, so a new descriptor starts as the internal pressure channel with
            // no change reported.
            Value = AnalogueChannelCapability.InternalPressure;
            AcceptChanges();
        }

        /// <summary>
        /// Determines whether or not the analog channel that this descriptor describes has more than one of the voltage, current and mV components.
        /// This information will be used to determine which units are available for the channel.
        /// </summary>
        public bool IsGeneric
        {
            get
            {
                // Example: Voltage and Current both set give 2, so the channel is generic; one
                // capability alone is not.
                int tally = 0;
                if (HasCurrent)
                {
                    tally++;
                }
                if (HasMilliVolt)
                {
                    tally++;
                }
                if (HasVoltage)
                {
                    tally++;
                }

                return tally > 1;
            }
        }

        /// <summary>
        /// Determines whether or not the analog channel that this descriptor describes has a voltage component.
        /// This value is used to establish what units can be assigned to a channel on a PowerLogger.
        /// </summary>
        public bool HasVoltage { get { return Convert.ToBoolean(Value & AnalogueChannelCapability.Voltage) && Value != AnalogueChannelCapability.None; } }

        /// <summary>
        /// Determines whether or not the analog channel that this descriptor describes has a CURRENT component.
        /// This value is used to establish what units can be assigned to a channel on a PowerLogger.
        /// </summary>
        public bool HasCurrent { get { return Convert.ToBoolean(Value & AnalogueChannelCapability.Current) && Value != AnalogueChannelCapability.None; } }

        /// <summary>
        /// Determines whether or not the analog channel that this descriptor describes has a mV component.
        /// This might also mean the channel is the internal pressure transducer on the PowerLogger. In this is case,
        /// the InternalPressure property will return true.
        /// This value is used to establish what units can be assigned to a channel on a PowerLogger.
        /// </summary>
        public bool HasMilliVolt { get { return Convert.ToBoolean(Value & AnalogueChannelCapability.MilliVolt) || (Convert.ToBoolean(Value & AnalogueChannelCapability.InternalPressure) && Value != AnalogueChannelCapability.None); } }

        /// <summary>
        /// Determines whether or not the analog channel that this descriptor describes is the internal pressure transducer on the PowerLogger.
        /// This value is used to establish if a channel on the PowerLogger can have its trigger set by the pressure.
        /// </summary>
        public bool IsInternal { get { return Convert.ToBoolean(Value & AnalogueChannelCapability.InternalPressure); } }

        /// <summary>
        /// Determines whether or not the analog channel that this descriptor describes exists.
        /// This value is used to establish what units can be assigned to a channel on a PowerLogger.
        /// </summary>
        public bool IsAvaliable { get { return Value != AnalogueChannelCapability.None; } }

        protected override bool OnParse(string strField)
        {
            bool parsedSuccessfully = true;

            try
            {
                // Null text throws here and is caught, returning false with the value unchanged.
                if (strField.ToUpper() == "P")
                {
                    // "P" or "p" becomes the number 80 for Enum.Parse; OnToString writes
                    // InternalPressure back as "P".
                    strField = 80.ToString();
                }

                AnalogueChannelCapability result;
                if (strField == "0")
                {
                    Value = AnalogueChannelCapability.None;
                }
                else
                {
                    // Enum.Parse accepts any number, declared or not, so only unknown names fail.
                    result = (AnalogueChannelCapability)Enum.Parse(typeof(AnalogueChannelCapability), strField);
                    Value = result;
                }
            }
            catch
            {
                parsedSuccessfully = false;
            }

            return parsedSuccessfully;
        }

        protected override string OnToString()
        {
            String resultString = String.Empty;

            if (Value == AnalogueChannelCapability.InternalPressure)
            {
                return "P";
            }

            // Other values are written as decimal numbers. The collection parses one character per
            // channel, so only 0 to 9 and "P" round-trip through it.
            resultString = ((int)Value).ToString();

            return resultString;
        }

        protected override bool OnHasChanges()
        {
            return ! (Value == OriginalValue);
        }

        protected override void OnValueChanged(object oldValue, object newValue, bool isParsing)
        {
            base.OnValueChanged(oldValue, newValue, isParsing);

            // These properties are derived from Value, so bound views are told of them on every
            // change.
            NotifyPropertyChanged("IsGeneric");
            NotifyPropertyChanged("HasVoltage");
            NotifyPropertyChanged("HasCurrent");
            NotifyPropertyChanged("HasMilliVolt");
            NotifyPropertyChanged("IsInternal");
        }
    }
}
