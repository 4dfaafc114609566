using System;
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries.Additions
{
    /// <summary>
    /// A block of a Delta data file, opened by its header line.
    /// </summary>
    public abstract class DeltaBlock
    {
        protected DeltaBlockHeader m_blockHeader;

        protected DeltaBlock(DeltaBlockHeader header)
        {
            m_blockHeader = header;
        }

        /// <summary>
        /// Gets the time the block starts: the date of its header.
        /// </summary>
        public virtual DateTime StartTime
        {
            // Derived blocks may override this.
            get { return m_blockHeader.Date; }
        }
    }
}
