using System.Collections.Generic;
using System.ComponentModel;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// One parameter of a command: it formats itself to the command line, parses itself from a reply and tracks
    /// whether it has changed since the logger's value was last accepted.
    /// </summary>
    public abstract class FieldBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Handler of the ValueChanging event.
        /// </summary>
        public delegate void ValueChangingDelegate(object sender, ValueChangingEventsArgs<object> e);

        /// <summary>
        /// Raised before the value changes; setting AllowChange to false cancels the change.
        /// </summary>
        public event ValueChangingDelegate ValueChanging;

        /// <summary>
        /// Raised when a property of the field changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private FieldPriority m_Priority = FieldPriority.Normal;
        private FieldLockStatus m_LockStatus = FieldLockStatus.Unlocked;

        /// <summary>
        /// Gets or sets when the field is sent to the logger.
        /// </summary>
        public FieldPriority Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        /// <summary>
        /// Gets or sets who may change the value of the field.
        /// </summary>
        public FieldLockStatus LockStatus
        {
            get { return m_LockStatus; }
            set { m_LockStatus = value; }
        }

        /// <summary>
        /// True while the value is being set by parsing a command.
        /// </summary>
        protected bool IsParsing { get; private set; }

        /// <summary>
        /// Gets whether the value differs from the accepted value.
        /// </summary>
        public bool IsChanged
        {
            get { return OnHasChanges(); }
        }

        /// <summary>
        /// Sets the value from its text in a command line.
        /// </summary>
        /// <param name="strField">The field's text.</param>
        /// <returns>True if the text was valid.</returns>
        public bool Parse(string strField)
        {
            // Set for the whole parse so CanChange lets ParseOnly fields change and events mark
            // the change as parsed. The finally clears it even if OnParse throws.
            IsParsing = true;
            try
            {
                // The result only says whether the text was valid. In these fields a change
                // refused by the lock status or a handler still returns true.
                return OnParse(strField);
            }
            finally
            {
                IsParsing = false;
            }
        }

        /// <summary>
        /// Formats the value for a command line.
        /// </summary>
        /// <param name="changesOnly">True to give an empty string when the value has not changed.</param>
        public string ToString(bool changesOnly)
        {
            // A field keeping the base OnHasChanges reports no change, so here it always gives an
            // empty string.
            if (changesOnly && !IsChanged)
            {
                return string.Empty;
            }
            return OnToString();
        }

        /// <summary>
        /// Formats the value for a command line.
        /// </summary>
        public override string ToString()
        {
            return OnToString();
        }

        /// <summary>
        /// Takes the current value as the logger's value.
        /// </summary>
        public void AcceptChanges()
        {
            OnAcceptChanges();
        }

        /// <summary>
        /// Returns to the accepted value.
        /// </summary>
        public void RejectChanges()
        {
            OnRejectChanges();
        }

        protected abstract bool OnParse(string strField);

        protected abstract string OnToString();

        protected virtual bool OnHasChanges()
        {
            return false;
        }

        protected virtual void OnAcceptChanges()
        {
        }

        protected virtual void OnRejectChanges()
        {
        }

        /// <summary>
        /// Whether a change to the value is allowed by the lock status and the ValueChanging handlers.
        /// </summary>
        protected bool CanChange(object oldValue, object newValue)
        {
            // Frozen refuses every change. ParseOnly refuses all but changes made inside Parse.
            // Handlers are not asked about a change the lock already refused.
            if (LockStatus == FieldLockStatus.Frozen || (LockStatus == FieldLockStatus.ParseOnly && !IsParsing))
            {
                return false;
            }
            // Every handler gets the same args object. The result is AllowChange as the last
            // handler left it.
            if (ValueChanging != null)
            {
                ValueChangingEventsArgs<object> args = new ValueChangingEventsArgs<object>(this, oldValue, newValue, IsParsing);
                ValueChanging(this, args);
                return args.AllowChange;
            }
            return true;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// A field holding a value of type T.
    /// </summary>
    public abstract class Field<T> : FieldBase
    {
        /// <summary>
        /// Handler of the ValueChanged event.
        /// </summary>
        public delegate void ValueChangedDelegate(object sender, ValueChangedEventsArgs<T> e);

        /// <summary>
        /// Raised after the value has changed.
        /// </summary>
        public event ValueChangedDelegate ValueChanged;

        private T m_Value;
        private T m_OriginalValue;
        private readonly FieldValidationCallback m_ValidationCallback;
        private readonly Stack<T> m_Backups = new Stack<T>();

        protected Field()
        {
        }

        protected Field(FieldValidationCallback validationCallback)
        {
            m_ValidationCallback = validationCallback;
        }

        /// <summary>
        /// Gets or sets the value of the field.
        /// </summary>
        public T Value
        {
            get { return m_Value; }
            set
            {
                // Setting an equal value does nothing: no validation, no events. The validation
                // callback runs before the lock and ValueChanging checks, so handlers only see
                // values that passed it. A refused value is dropped silently.
                if (Equals(m_Value, value)
                    || (m_ValidationCallback != null && !m_ValidationCallback(this, new FieldValidationArgs(value)))
                    || !CanChange(m_Value, value))
                {
                    return;
                }
                T oldValue = m_Value;
                // Stored before events fire, so handlers read the new Value.
                m_Value = value;
                OnValueChanged(oldValue, value, IsParsing);
            }
        }

        /// <summary>
        /// Gets the value last accepted.
        /// </summary>
        public T OriginalValue
        {
            get { return m_OriginalValue; }
        }

        /// <summary>
        /// Saves the current value.
        /// </summary>
        public void PushBackup()
        {
            // Backups are kept apart from OriginalValue and are not touched by AcceptChanges or
            // RejectChanges.
            m_Backups.Push(m_Value);
        }

        /// <summary>
        /// Returns the value last saved by PushBackup.
        /// </summary>
        public T PopBackup()
        {
            // Stack.Pop throws InvalidOperationException when nothing was pushed; TryPopBackup
            // avoids that.
            return m_Backups.Pop();
        }

        /// <summary>
        /// Returns the value last saved by PushBackup, if there is one.
        /// </summary>
        public bool TryPopBackup(out object value)
        {
            value = null;
            if (m_Backups.Count == 0)
            {
                return false;
            }
            // The value comes back boxed as object.
            value = m_Backups.Pop();
            return true;
        }

        protected override bool OnHasChanges()
        {
            return !Equals(m_Value, m_OriginalValue);
        }

        protected override void OnAcceptChanges()
        {
            // For a reference type this holds the same instance as Value, so changes inside that
            // object do not count as changes.
            m_OriginalValue = m_Value;
        }

        protected override void OnRejectChanges()
        {
            // Goes through the Value setter, so a Frozen field, a ParseOnly field outside Parse, a
            // failing validation callback or a vetoing handler leaves the current value in place.
            Value = m_OriginalValue;
        }

        protected virtual void OnValueChanged(object oldValue, object newValue, bool isParsing)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new ValueChangedEventsArgs<T>(this, oldValue, newValue, isParsing));
            }
            // Raised after ValueChanged on every accepted change, including those made by parsing.
            NotifyPropertyChanged("Value");
        }
    }
}
