
/*
 * Names report message types by their type-code byte; None is zero.
 */
namespace Valmebex.Logger.DeltaSeries
{
    public enum MessageTypeCode
    {
        None = 0x00,
        Flow_Pres_Compressed_report = 0xFC,
        Flow_10bit_report = 0xF3,
        Generic_10bit_report = 0xF2
    }
}
