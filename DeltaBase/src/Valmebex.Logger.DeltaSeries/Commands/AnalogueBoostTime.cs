/*
 * Command "ABT" with a single 16-bit boost time field, which BoostTime reads and writes and which
 * starts at 50.
 */
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class AnalogueBoostTime : DeltaCommand
    {
        public ushort BoostTime { get { return (this.Fields[0] as FieldUInt16).Value; } set { (this.Fields[0] as FieldUInt16).Value = value; } }

        public AnalogueBoostTime()
            : base("ABT", "#", "d")
        {
            this.Fields.Add(new FieldUInt16(50));
        }
    }
}
