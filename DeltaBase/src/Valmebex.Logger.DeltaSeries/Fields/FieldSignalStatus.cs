
/*
 * Field that stores a SignalStatus as a single character. Output casts the enum value to char, and
 * input casts the first character back.
 */
namespace Valmebex.Logger.DeltaSeries.Fields
{
    public class FieldSignalStatus : Field<SignalStatus>
    {
        public FieldSignalStatus()
        {
            Value = SignalStatus.Finished;
            AcceptChanges();
        }

        protected override string OnToString()
        {
            return ((char)Value).ToString();
        }

        protected override bool OnParse(string strField)
        {
            bool successfullyParsed = true;
            try
            {
                // Only the first character is read. An empty string throws on indexing and is
                // reported as a parse failure, and any character is cast even if it matches no
                // named status.
                Value = (SignalStatus)strField[0];
            }
            catch
            {
                successfullyParsed = false;
            }
            return successfullyParsed;
        }
    }
}
