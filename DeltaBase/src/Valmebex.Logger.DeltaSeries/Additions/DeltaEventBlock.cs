/*
 * Pairs an event block header with the EventStamp list that DeltaFile appends decoded
 * four-character event entries to; the list is created empty here and its setter is private.
 */
using System.Collections.Generic;
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries.Additions
{
    public class DeltaEventBlock : DeltaBlock
    {
        public EventBlockHeader Header
        {
            get
            {
                return m_blockHeader as EventBlockHeader;
            }
        }

        public List<EventStamp> EventStamps { get; private set; }

        public DeltaEventBlock(DeltaBlockHeader a_blockHeader) : base(a_blockHeader)
        {
            EventStamps = new List<EventStamp>();
        }
    }
}
