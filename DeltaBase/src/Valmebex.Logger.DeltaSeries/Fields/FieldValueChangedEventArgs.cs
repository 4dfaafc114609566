using System;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// Event args used to define a Value change of a field, holding the changed field with its new and old value.
    /// </summary>
    public class FieldValueChangedEventArgs : EventArgs
    {
        public FieldBase ChangedField { get; private set; }

        /// <summary>
        /// Boxed; cast to the changed field's value type.
        /// </summary>
        public object NewValue { get; private set; }

        public object OldValue { get; private set; }

        /// <summary>
        /// The order is new value, then old. Swapping the arguments silently reverses the change.
        /// </summary>
        public FieldValueChangedEventArgs(FieldBase changedField, object newValue, object oldValue)
        {
            ChangedField = changedField;
            NewValue = newValue;
            OldValue = oldValue;
        }
    }
}
