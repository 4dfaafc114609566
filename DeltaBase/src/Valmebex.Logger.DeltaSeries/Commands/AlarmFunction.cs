/*
 * Holds the thirteen positional fields of an "ALM" command for one channel, reached through typed
 * properties that cast Fields entries by index. The deadband lives in one of two fields, chosen by
 * ProfileAlarmFlag: Deadband for fixed width, and ProfileAlarmWidth for profile or envelope, with
 * the other set to zero. DeadbandValue shows whichever field is active, scaled by 100 when
 * ProfileWidthFlag is set. Handlers on those two flags move or rescale the value and swap the
 * clamp range held in DeadbandMin and DeadbandMax.
 */
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class AlarmFunction : ChannelIndexCommand
    {
        #region Constants
        /// <summary>
        /// The two clamp ranges: 0 to 100 for percentage mode and 0 to 1e6 otherwise.
        /// </summary>
        private static readonly float PERCENTAGE_MAX = 100.0F;
        private static readonly float PERCENTAGE_MIN = 0.0F;
        private static readonly float DEADBAND_MAX = 1e6F;
        private static readonly float DEADBAND_MIN = 0.0F;
        #endregion
        #region Fields
        /// <summary>
        /// The clamp range starts as the absolute range, and ProfileWidthFlag_ValueChanged replaces
        /// it.
        /// </summary>
        private float m_DeadbandMax = AlarmFunction.DEADBAND_MAX;
        private float m_DeadbandMin = AlarmFunction.DEADBAND_MIN;
        #endregion

        #region Properties
        public FieldFlag Enabled
        { get { return (FieldFlag)this.Fields[0]; } set { this.Fields[0] = value; } }
        public FieldTimeInterval SampleInterval
        { get { return (FieldTimeInterval)this.Fields[1]; } set { this.Fields[1] = value; } }
        public FieldFloat HighThreshold
        { get { return (FieldFloat)this.Fields[2]; } set { this.Fields[2] = value; } }
        public FieldFloat LowThreshold
        { get { return (FieldFloat)this.Fields[3]; } set { this.Fields[3] = value; } }
        public FieldFloat Deadband
        { get { return (FieldFloat)this.Fields[4]; } private set { this.Fields[4] = value; } }
        public FieldTimeInterval DebounceDelay
        { get { return (FieldTimeInterval)this.Fields[5]; } set { this.Fields[5] = value; } }
        public FieldMultiFlag HighAlarmEnableMask
        { get { return (FieldMultiFlag)this.Fields[6]; } set { this.Fields[6] = value; } }
        public FieldMultiFlag HighAlarmClearMask
        { get { return (FieldMultiFlag)this.Fields[7]; } set { this.Fields[7] = value; } }
        public FieldMultiFlag LowAlarmEnableMask
        { get { return (FieldMultiFlag)this.Fields[8]; } set { this.Fields[8] = value; } }
        public FieldMultiFlag LowAlarmClearMask
        { get { return (FieldMultiFlag)this.Fields[9]; } set { this.Fields[9] = value; } }
        public FieldProfileType ProfileAlarmFlag
        { get { return (FieldProfileType)this.Fields[10]; } set { this.Fields[10] = value; } }

        public FieldFloat ProfileAlarmWidth
        { get { return (FieldFloat)this.Fields[11]; } set { this.Fields[11] = value; } }
        public FieldFlag ProfileWidthFlag
        { get { return (FieldFlag)this.Fields[12]; } private set { this.Fields[12] = value; } }
        #endregion
        #region Custom properties
        public float DeadbandMin
        {
            get
            {
                return this.m_DeadbandMin;
            }
            set
            {
                this.m_DeadbandMin = value;
                this.NotifyPropertyChanged("DeadbandMin");
            }
        }
        public float DeadbandMax
        {
            get
            {
                return this.m_DeadbandMax;
            }
            set
            {
                this.m_DeadbandMax = value;
                this.NotifyPropertyChanged("DeadbandMax");
            }
        }
        /// <summary>
        /// The getter reads the active field and multiplies by 100 in percentage mode. For example,
        /// FixedWidth with Deadband 0.25 and ProfileWidthFlag true returns 25.
        /// </summary>
        public float DeadbandValue
        {
            get
            {
                float r_DeadBand = 0.0f;

                switch (this.ProfileAlarmFlag.Value)
                {
                    case	ProfileFlagType.FixedWidth:
                    default:
                        {
                            r_DeadBand = this.Deadband.Value;
                            break;
                        }
                    case	ProfileFlagType.Profile:
                    case    ProfileFlagType.Envelope:
                        {
                            r_DeadBand = this.ProfileAlarmWidth.Value;
                            break;
                        }
                }
                // ProfileWidthFlag must hold a value, because Value.Value on a null bool? throws
                // InvalidOperationException.
                if (this.ProfileWidthFlag.Value.Value)
                {
                    r_DeadBand *= 100.0f;
                }
                return r_DeadBand;

            }
            set
            {
                float val = value;
                // The setter undoes the getter's scaling before storing, so setting 25 in
                // percentage mode works on 0.25. The clamp is applied to that divided value.
                if (this.ProfileWidthFlag.Value.Value)
                {
                    val /= 100.0f;
                }
                switch (this.ProfileAlarmFlag.Value)
                {
                    case ProfileFlagType.FixedWidth:
                    default:
                        {
                            // Zeroing the other field keeps at most one of the two deadband fields
                            // set by this setter.
                            this.Deadband.Value = this.CoerceDeadBandValue(val);
                            this.ProfileAlarmWidth.Value = 0.0f;
                            break;
                        }
                    case ProfileFlagType.Profile:
                    case ProfileFlagType.Envelope:
                        {
                            this.ProfileAlarmWidth.Value = this.CoerceDeadBandValue(val);
                            this.Deadband.Value = 0.0f;
                            break;
                        }
                }
                this.NotifyPropertyChanged("DeadbandValue");
            }
        }
        #endregion

        /// <summary>
        /// The order of the Add calls fixes the indexes that the properties cast, so it must match
        /// them. Subscribing to the flag events only works once indexes 10 and 12 exist.
        /// </summary>
        public AlarmFunction(ChannelIndex channelIndex)
            : base("ALM", channelIndex)
        {
            this.Fields.Add(new FieldFlag());
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldFloat());
            this.Fields.Add(new FieldFloat());
            this.Fields.Add(new FieldFloat());
            this.Fields.Add(new FieldTimeInterval());
            this.Fields.Add(new FieldMultiFlag(3));
            this.Fields.Add(new FieldMultiFlag(3));
            this.Fields.Add(new FieldMultiFlag(3));
            this.Fields.Add(new FieldMultiFlag(3));
            this.Fields.Add(new FieldProfileType());
            this.Fields.Add(new FieldFloat());
            this.Fields.Add(new FieldFlag());
            this.ProfileAlarmFlag.ValueChanged += new Field<ProfileFlagType>.ValueChangedDelegate(this.ProfileAlarmFlag_ValueChanged);
            this.ProfileWidthFlag.ValueChanged += new Field<bool?>.ValueChangedDelegate(this.ProfileWidthFlag_ValueChanged);
        }

        /// <summary>
        /// Clamps only in percentage mode. Otherwise the value is returned unchanged, so
        /// DeadbandMin and DeadbandMax have no effect while ProfileWidthFlag is false.
        /// </summary>
        private float CoerceDeadBandValue(float val)
        {
            if (this.ProfileWidthFlag.Value.Value)
            {
                if (val > this.DeadbandMax)
                {
                    return this.DeadbandMax;
                }
                if (val < this.DeadbandMin)
                {
                    return this.DeadbandMin;
                }
            }
            return val;
        }


        // Events
        private void ProfileWidthFlag_ValueChanged(object sender, ValueChangedEventsArgs<bool?> e)
        {
            // Changes that come from parsing a received command are left as parsed, with no
            // rescaling or range change.
            if (!e.IsParsing)
            {
                // Rescales through DeadbandValue by a factor of 100 in each direction and swaps
                // the clamp range to match the new mode.
                if (e.NewValue.Value)
                {
                    this.DeadbandValue /= 100.0f;
                    this.DeadbandMax = AlarmFunction.PERCENTAGE_MAX;
                    this.DeadbandMin = AlarmFunction.PERCENTAGE_MIN;
                }
                else
                {
                    this.DeadbandMax = AlarmFunction.DEADBAND_MAX;
                    this.DeadbandMin = AlarmFunction.DEADBAND_MIN;
                    this.DeadbandValue *= 100.0f;
                }
                // A final pass re-applies the clamp with the new range. It only changes the value
                // when ProfileWidthFlag is true.
                this.DeadbandValue = this.CoerceDeadBandValue(this.DeadbandValue);

            }
        }
        /// <summary>
        /// Moves the deadband into the field that the new profile type uses. For example, going
        /// from FixedWidth with Deadband 5 to Profile leaves ProfileAlarmWidth 5 and Deadband 0.
        /// Unlike the width handler, this runs during parsing too. The notification lets bound
        /// views reread DeadbandValue.
        /// </summary>
        private void ProfileAlarmFlag_ValueChanged(object sender, ValueChangedEventsArgs<ProfileFlagType> e)
        {
            switch (e.NewValue)
            {
                case	ProfileFlagType.FixedWidth:
                default:
                {
                    this.Deadband.Value = this.ProfileAlarmWidth.Value;
                    this.ProfileAlarmWidth.Value = 0.0f;
                    break;
                }
                case	ProfileFlagType.Profile:
                case    ProfileFlagType.Envelope:
                {
                    this.ProfileAlarmWidth.Value = this.Deadband.Value;
                    this.Deadband.Value = 0.0f;
                    break;
                }
            }
            this.NotifyPropertyChanged("DeadbandValue");
        }


    }
}
