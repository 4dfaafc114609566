/*
 * Command "CFI" with two flag fields that both start true. Field 0 is exposed as IsCurrentInvalid
 * and field 1 as IsNonvolatileInvalid, so the order of the Add calls fixes their meaning.
 */
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class ConfigFileValid : DeltaCommand
    {
        public FieldFlag IsNonvolatileInvalid { get { return (FieldFlag)Fields[1]; } }

        public FieldFlag IsCurrentInvalid { get { return (FieldFlag)Fields[0]; } }

        public ConfigFileValid()
            : base("CFI", "#", "d")
        {

            this.Fields.Add(new FieldFlag(true));
            this.Fields.Add(new FieldFlag(true));

        }
    }
}
