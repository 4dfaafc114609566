/*
 * Carries a field's old and new values, the field itself, and whether the change came from
 * parsing. The changing variant adds AllowChange, which starts as true.
 */
using System;
using System.Linq;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    public class ValueChangedEventsArgs<T> : EventArgs
    {
        public T OldValue
        {
            get;
            private set;
        }
        public T NewValue
        {
            get;
            private set;
        }
        public FieldBase Field
        {
            get;
            private set;
        }

        /// <summary>
        /// True when the value change comes from parsing a command
        /// </summary>
        public bool IsParsing
        {
            get;
            private set;
        }

        /// <summary>
        /// Values arrive as object and are cast to T. A null value is skipped when T is a
        /// non-nullable value type, leaving default(T): for T = float, a null newValue gives 0. A
        /// non-null value of another type makes the cast throw InvalidCastException.
        /// </summary>
        public ValueChangedEventsArgs(FieldBase sender, object oldValue, object newValue, bool isParsing)
        {
            this.IsParsing = isParsing;
            Type type = typeof(T);
            bool allowNull = !type.IsValueType;
            if (type.IsGenericType && type.GetGenericTypeDefinition().Equals(typeof(Nullable<>))) { allowNull = true; }
            if (oldValue != null || allowNull)
            {
                this.OldValue = (T)oldValue;
            }
            if (newValue != null || allowNull)
            {
                this.NewValue = (T)newValue;
            }
            this.Field = sender;
        }



    }
    public class ValueChangingEventsArgs<T> : ValueChangedEventsArgs<T>
    {
        public bool AllowChange
        {
            get;

            set;
        }

        public ValueChangingEventsArgs(FieldBase sender, object oldValue, object newValue, bool isParsing)
            : base(sender, oldValue, newValue, isParsing)
        {
            // A change is allowed unless a handler sets AllowChange to false.
            this.AllowChange = true;
        }
    }
}
