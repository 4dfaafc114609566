/*
 * Command "SIGTST" with a 16-bit delay and two 8-bit values, interval and sample count. The send
 * and response prefixes are supplied by the caller.
 */
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	/// <summary>
	/// Start a signal strength test.
	/// </summary>
    public class SignalStrengthTest : DeltaCommand
    {
        public Valmebex.Logger.DeltaSeries.Fields.FieldUInt16 Delay { get { return (Valmebex.Logger.DeltaSeries.Fields.FieldUInt16)this.Fields[0]; } }

        public Valmebex.Logger.DeltaSeries.Fields.FieldUInt8 Interval { get { return (Valmebex.Logger.DeltaSeries.Fields.FieldUInt8)this.Fields[1]; } }

        public Valmebex.Logger.DeltaSeries.Fields.FieldUInt8 NumberOfSamples { get { return (Valmebex.Logger.DeltaSeries.Fields.FieldUInt8)this.Fields[2]; } }

        public SignalStrengthTest(string strSendPrefix, string strReceivePrefix)
            : base("SIGTST", strSendPrefix, strReceivePrefix)
        {
            this.Fields.Add(new FieldUInt16());
            this.Fields.Add(new FieldUInt8());
            this.Fields.Add(new FieldUInt8());
            // The defaults 60, 10 and 30 are assigned through accessors that index into Fields, so
            // they must come after all three Add calls.
            Delay.Value = 60;
            Interval.Value = 10;
            NumberOfSamples.Value = 30;
        }
    }
}
