using System;


namespace Valmebex.Logger.DeltaSeries.Additions
{
    /// <summary>
    /// Stores the time and event flag for each event that is stored inside a download file.
    /// </summary>
    public class EventStamp
    {
        /// <summary>
        /// Gets the time the event was transmitted.
        /// </summary>
        public TimeSpan Time { get; private set; }

        /// <summary>
        /// Gets the event state of the event.
        /// 0 - High-to-Low
        /// 1 - Low-To-High
        /// </summary>
        public int EventState { get; private set; }

        /// <summary>
        /// Initialize a new instance of the EventStamp class.
        /// </summary>
        public EventStamp(TimeSpan a_time, int a_eventState)
        {
            // Neither value is checked. An EventState other than 0 or 1 is kept as given.
            Time = a_time;
            EventState = a_eventState;
        }
    }
}
