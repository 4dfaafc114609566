/*
 * Holds the timestamp, site name and description of one control output event.
 */
using System;

namespace Valmebex.Logger.DeltaSeries
{
    public class ControlOutputEvent
    {
        public DateTime Timestamp { get; set; }
        public string Sitename { get; set; }
        public string Description { get; set; }
    }
}
