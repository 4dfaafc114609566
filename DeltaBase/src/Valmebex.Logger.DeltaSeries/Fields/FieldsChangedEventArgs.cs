using System;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// Event args used when a field is replaced, holding the new and the old field.
    /// </summary>
    public class FieldsChangedEventArgs : EventArgs
    {
        public FieldBase NewField { get; private set; }

        public FieldBase OldField { get; private set; }

        /// <summary>
        /// The order is new field, then old field, unlike the usual old-then-new order.
        /// </summary>
        public FieldsChangedEventArgs(FieldBase newField, FieldBase oldField)
        {
            NewField = newField;
            OldField = oldField;
        }
    }
}
