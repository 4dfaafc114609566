/*
 * Carries a proposed new field value, as an untyped object, into validation.
 */
namespace Valmebex.Logger.DeltaSeries.Fields
{
    public class FieldValidationArgs
    {
        public object NewValue { get; private set; }

        public FieldValidationArgs(object newValue)
        {
            NewValue = newValue;
        }
    }
}
