/*
 * Models the numbered TOT command as two parallel totaliser sets, A and B, each with a
 * whole-number current value, a fractional part and a TCAL float, plus a units field for each. The
 * properties read fixed indexes: A values at 0–2, B values at 3–5, units for A at 6 and units for
 * B at 7. Every field starts at zero. The command name and number go to the NumberedCommand base.
 */
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Command for getting / setting totaliser
    /// </summary>
    public class Totaliser : NumberedCommand
    {
        /// <summary>
        /// Current Value
        /// </summary>
        public FieldLong CurrentValueA
        {
            get { return Fields[0] as FieldLong; }
        }
        /// <summary>
        /// Fractional
        /// </summary>
        public FieldFloat FractionalA
        {
            get { return Fields[1] as FieldFloat; }
        }
        /// <summary>
        /// TCALA
        /// </summary>
        public FieldFloat TCALA
        {
            get { return Fields[2] as FieldFloat; }
        }
        /// <summary>
        /// Current Value
        /// </summary>
        public FieldLong CurrentValueB
        {
            get { return Fields[3] as FieldLong; }
        }
        /// <summary>
        /// Fractional
        /// </summary>
        public FieldFloat FractionalB
        {
            get { return Fields[4] as FieldFloat; }
        }
        /// <summary>
        /// TCALB
        /// </summary>
        public FieldFloat TCALB
        {
            get { return Fields[5] as FieldFloat; }
        }
        /// <summary>
        /// Value Units
        /// </summary>
        public FieldTotaliserUnits VolumeUnitsA
        {
            get { return Fields[6] as FieldTotaliserUnits; }
        }
        /// <summary>
        /// Value Units
        /// </summary>
        public FieldTotaliserUnits VolumeUnitsB
        {
            get { return Fields[7] as FieldTotaliserUnits; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="intNumber"></param>
        public Totaliser(int intNumber)
            : base("TOT", intNumber)
        {
            // The order must match the property indexes. Both units fields come after the two
            // numeric triples rather than beside their own set, so adding a field to one set
            // shifts the others.
            Fields.Add(new FieldLong(0));
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldLong(0));
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldTotaliserUnits(0));
            Fields.Add(new FieldTotaliserUnits(0));
        }
    }
}
