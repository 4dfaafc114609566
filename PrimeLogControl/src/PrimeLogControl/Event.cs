/*
 * Holds one trigger definition for a logger channel and converts it to and from the
 * CmdEventTrigger and CmdOutputTrigger message objects. The pack methods turn the calibrated
 * threshold and half-width deadband into raw trip and return points through Channel.UnCalValue,
 * and store the event type as a numeric EventTrigger code. The unpack methods map that code back
 * to an enEventType and rebuild the thresholds and deadband through Channel.CalValue. Output
 * blocks also carry an active-high flag in bit 7 and a volume threshold, and unpacking one updates
 * the DigitalOutput passed in. Each of the four methods returns 0.
 */
using System;
using DalleRex.PrimeLogComms;
using DalleRex.CommonData;

namespace DalleRex.PrimeLogControl
{
    /// <summary>
    /// Holds all the data for an event.
    /// </summary>
    public class Event
    {
        #region Private Data
        /// <summary>
        /// Kind of trigger; it selects which threshold pairs are packed and which numeric code is
        /// sent.
        /// </summary>
        enEventType m_intEventType;
        /// <summary>
        /// Output number the event drives; -1 means none, which is also what UnPackOutputBlock
        /// stores when the trigger code is not recognised.
        /// </summary>
        int m_intOutput = -1;
        /// <summary>
        /// Channel CVR number, cast to eCVRNumber for every calibration call and copied unchanged
        /// into both message blocks.
        /// </summary>
        byte m_ucCVR;
        float m_fltHiThreshold;
        float m_fltLoThreshold;
        /// <summary>
        /// Half-width of the hysteresis band in calibrated units: the trip point lies one deadband
        /// beyond the threshold and the return point one deadband back on the other side of it.
        /// </summary>
        float m_fltDeadband;
        /// <summary>
        /// Only packed or unpacked for EVENT_VOLACTIVE output triggers.
        /// </summary>
        uint m_intVolThres;
        /// <summary>
        /// Copied unchanged to and from the event block; the output block does not carry it.
        /// </summary>
        byte m_ucAlarm;
        #endregion

        public enEventType EventType
        {
            get
            {
                return m_intEventType;
            }
            set
            {
                m_intEventType = value;
            }
        }

        public int Output
        {
            get
            {
                return m_intOutput;
            }
            set
            {
                m_intOutput = value;
            }
        }

        /// <summary>
        /// Same value as the CVR field used by the pack methods; UnPackEventBlock reads it back
        /// through this property for its CalValue calls.
        /// </summary>
        public byte cvr
        {
            get
            {
                return m_ucCVR;
            }
            set
            {
                m_ucCVR = value;
            }
        }

        public float HighThreshold
        {
            get
            {
                return m_fltHiThreshold;
            }
            set
            {
                m_fltHiThreshold = value;
            }
        }

        public float LowThreshold
        {
            get
            {
                return m_fltLoThreshold;
            }
            set
            {
                m_fltLoThreshold = value;
            }
        }

        public float DeadBand
        {
            get
            {
                return m_fltDeadband;
            }
            set
            {
                m_fltDeadband = value;
            }
        }

        public uint VolumeThreshold
        {
            get
            {
                return m_intVolThres;
            }
            set
            {
                m_intVolThres = value;
            }
        }

        public byte Alarm
        {
            get
            {
                return m_ucAlarm;
            }
            set
            {
                m_ucAlarm = value;
            }
        }

        #region Event Trigger & Output Trigger
        CmdEventTrigger m_objCmdEventTrigger = new CmdEventTrigger();
        CmdOutputTrigger m_objCmdOutputTrigger = new CmdOutputTrigger();
        #endregion

        /// <summary>
        /// Contructor
        /// </summary>
        public Event()
        {
        }
        /// <summary>
        /// Packs all the class data into the msg data block
        /// </summary>
        public int PackEventBlock(CmdEventTrigger a_objEventTrigger,
            Channel a_objChannel)
        {
            a_objEventTrigger.CVR = m_ucCVR;

            // All four raw points are zeroed first, so a type that fills only one pair, or none,
            // never sends values left over from an earlier use of the same message object.
            a_objEventTrigger.HighThreshold = a_objEventTrigger.LowThreshold = a_objEventTrigger.HighReturn = a_objEventTrigger.LowReturn = 0;

            a_objEventTrigger.Alarm = m_ucAlarm;

            // set the values
            switch (m_intEventType)
            {
                // Trip above threshold: for HighThreshold 10 and DeadBand 0.5, the raw trip point
                // is UnCalValue(10.5) and the return point is UnCalValue(9.5), each cast to short.
                case enEventType.EVENT_GTTHRES:
                    a_objEventTrigger.HighThreshold =
                        (short)a_objChannel.UnCalValue(m_fltHiThreshold + m_fltDeadband, true, false, (eCVRNumber)m_ucCVR);
                    a_objEventTrigger.HighReturn =
                        (short)a_objChannel.UnCalValue(m_fltHiThreshold - m_fltDeadband, true, false, (eCVRNumber)m_ucCVR);
                    a_objEventTrigger.EventTrigger = 1;
                    break;
                // Mirror of the high case: the trip point is threshold minus deadband and the
                // return point is threshold plus deadband.
                case enEventType.EVENT_LTTHRES:
                    a_objEventTrigger.LowThreshold =
                        (short)a_objChannel.UnCalValue(m_fltLoThreshold - m_fltDeadband, true, false, (eCVRNumber)m_ucCVR);
                    a_objEventTrigger.LowReturn =
                        (short)a_objChannel.UnCalValue(m_fltLoThreshold + m_fltDeadband, true, false, (eCVRNumber)m_ucCVR);
                    a_objEventTrigger.EventTrigger = 2;
                    break;
                // Out-of-range needs both pairs, so it combines the two cases above and sends code
                // 3.
                case enEventType.EVENT_OUTTHRES:
                    a_objEventTrigger.HighThreshold =
                        (short)a_objChannel.UnCalValue(m_fltHiThreshold + m_fltDeadband, true, false, (eCVRNumber)m_ucCVR);
                    a_objEventTrigger.HighReturn =
                        (short)a_objChannel.UnCalValue(m_fltHiThreshold - m_fltDeadband, true, false, (eCVRNumber)m_ucCVR);
                    a_objEventTrigger.LowThreshold =
                        (short)a_objChannel.UnCalValue(m_fltLoThreshold - m_fltDeadband, true, false, (eCVRNumber)m_ucCVR);
                    a_objEventTrigger.LowReturn =
                        (short)a_objChannel.UnCalValue(m_fltLoThreshold + m_fltDeadband, true, false, (eCVRNumber)m_ucCVR);
                    a_objEventTrigger.EventTrigger = 3;
                    break;
                // Digital types use no thresholds and differ only in the code: 1 for low, 16 for
                // high and 17 for both, which is 16 plus 1.
                case enEventType.EVENT_DIGLOW:
                    a_objEventTrigger.HighThreshold = 0;
                    a_objEventTrigger.HighReturn = 0;
                    a_objEventTrigger.LowThreshold = 0;
                    a_objEventTrigger.LowReturn = 0;
                    a_objEventTrigger.EventTrigger = 1;
                    break;
                case enEventType.EVENT_DIGHIGH:
                    a_objEventTrigger.HighThreshold = 0;
                    a_objEventTrigger.HighReturn = 0;
                    a_objEventTrigger.LowThreshold = 0;
                    a_objEventTrigger.LowReturn = 0;
                    a_objEventTrigger.EventTrigger = 16;
                    break;
                case enEventType.EVENT_DIGBOTH:
                    a_objEventTrigger.HighThreshold = 0;
                    a_objEventTrigger.HighReturn = 0;
                    a_objEventTrigger.LowThreshold = 0;
                    a_objEventTrigger.LowReturn = 0;
                    a_objEventTrigger.EventTrigger = 17;
                    break;
                // Any other type, including EVENT_INTHRES and EVENT_VOLACTIVE, is sent as code 0
                // with all thresholds zero.
                default:
                    a_objEventTrigger.EventTrigger = 0;
                    break;
            }
            return (0);
        }

        /// <summary>
        /// Unpacks the MsgData block into class data
        /// </summary>
        public int UnPackEventBlock(CmdEventTrigger a_objEventTrigger,
            Channel a_objChannel)
        {
            float fltPresentThres = 0;
            float fltPresentReturn = 0;

            // CVR is read first because it decides how the trigger code is interpreted below.
            m_ucCVR = a_objEventTrigger.CVR;
            // For CVR 16 and 17 the codes are the digital ones written by PackEventBlock; for any
            // other CVR the same numbers mean threshold types.
            if ((m_ucCVR == 16) || (m_ucCVR == 17))
            {
                switch (a_objEventTrigger.EventTrigger)
                {
                    case 1:
                        m_intEventType = enEventType.EVENT_DIGLOW;
                        break;
                    case 0x10:
                        m_intEventType = enEventType.EVENT_DIGHIGH;
                        break;
                    case 0x11:
                        m_intEventType = enEventType.EVENT_DIGBOTH;
                        break;
                    // An unknown digital code leaves EventType as it was, unlike the analogue
                    // branch, which sets EVENT_NOTSET.
                    default:
                        break;
                }
            }
            else
            {
                switch (a_objEventTrigger.EventTrigger)
                {
                    case 1:
                        m_intEventType = enEventType.EVENT_GTTHRES;
                        break;
                    case 2:
                        m_intEventType = enEventType.EVENT_LTTHRES;
                        break;
                    case 3:
                        m_intEventType = enEventType.EVENT_OUTTHRES;
                        break;
                    default:
                        m_intEventType = enEventType.EVENT_NOTSET;
                        break;
                }
            }

            // Raw half-difference of the high pair, used only to find the high midpoint. With
            // HighThreshold 1050 and HighReturn 950 it is 50, so the high threshold becomes
            // CalValue(1000); the deadband is replaced in calibrated units further down.
            m_fltDeadband = (a_objEventTrigger.HighThreshold - a_objEventTrigger.HighReturn) / 2;

            // convert the deadbands back into the internal values.
            m_fltHiThreshold =
                (float)a_objChannel.CalValue(
                    a_objEventTrigger.HighThreshold - (int)m_fltDeadband,
                    true, false, (eCVRNumber)cvr);

            // The low threshold is the raw midpoint of the low pair: LowThreshold 450 and
            // LowReturn 550 give CalValue(500).
            m_fltLoThreshold =
                 (float)a_objChannel.CalValue(
                   a_objEventTrigger.LowThreshold + (a_objEventTrigger.LowReturn - a_objEventTrigger.LowThreshold) / 2,
                   true, false, (eCVRNumber)cvr); ;

            // now correct the deadband setting
            if (m_intEventType == enEventType.EVENT_GTTHRES)
            {
                // pick a point in the middle of the deadband.
                fltPresentThres =
                    (float)a_objChannel.CalValue(
                        a_objEventTrigger.HighThreshold,
                        true, false, (eCVRNumber)cvr);

                fltPresentReturn =
                    (float)a_objChannel.CalValue((int)(a_objEventTrigger.HighReturn),
                    true, false, (eCVRNumber)cvr);

                // The deadband is recomputed from the calibrated ends rather than by converting
                // the raw half-difference, so it comes out in the same units as the thresholds.
                m_fltDeadband = (fltPresentThres - fltPresentReturn) / 2f;
            }
            else
            {
                // Every type other than EVENT_GTTHRES, including EVENT_OUTTHRES and the digital
                // types, takes its deadband from the low pair. The subtraction order is swapped
                // because the low return point sits above the low trip point.
                fltPresentThres =
                    (float)a_objChannel.CalValue((a_objEventTrigger.LowThreshold),
                    true, false, (eCVRNumber)cvr);

                fltPresentReturn =
                    (float)a_objChannel.CalValue((int)(a_objEventTrigger.LowReturn),
                    true, false, (eCVRNumber)cvr);

                m_fltDeadband = (fltPresentReturn - fltPresentThres) / 2f;
            }

            m_ucAlarm = a_objEventTrigger.Alarm;

            return (0);
        }

        /// <summary>
        /// Packs the class data into the MsgData block
        /// </summary>
        public int PackOutputBlock(
            int a_intOutput,
            DigitalOutput a_objDigOutput,
            CmdOutputTrigger a_objOutputTrigger,
            Channel a_objChannel)
        {
            a_objOutputTrigger.CVR = m_ucCVR;

            // The output number comes from the argument, not from the Output property.
            // Convert.ToByte throws OverflowException for values outside 0 to 255, including -1.
            a_objOutputTrigger.DigOut = Convert.ToByte(a_intOutput);
            a_objOutputTrigger.HighThreshold = a_objOutputTrigger.LowThreshold = a_objOutputTrigger.HighReturn = a_objOutputTrigger.LowReturn = 0;
            a_objOutputTrigger.VolumeThreshold = 0;

            // Bit 7 carries the output polarity, and the type code is ORed into the low bits
            // below, so an active-high out-of-range trigger is sent as 0x83.
            a_objOutputTrigger.EventTrigger = Convert.ToByte(a_objDigOutput.ActiveHigh ? (1 << 7) : 0);

            // set the values.
            switch (m_intEventType)
            {
                case enEventType.EVENT_GTTHRES:
                    a_objOutputTrigger.HighThreshold =
                        (short)a_objChannel.UnCalValue(m_fltHiThreshold + m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.HighReturn =
                        (short)a_objChannel.UnCalValue(m_fltHiThreshold - m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.EventTrigger |= 1;
                    break;
                case enEventType.EVENT_LTTHRES:
                    a_objOutputTrigger.LowThreshold =
                        (short)a_objChannel.UnCalValue(m_fltLoThreshold - m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.LowReturn =
                        (short)a_objChannel.UnCalValue(m_fltLoThreshold + m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.EventTrigger |= 2;
                    break;
                case enEventType.EVENT_OUTTHRES:
                    a_objOutputTrigger.HighThreshold =
                        (short)a_objChannel.UnCalValue(m_fltHiThreshold + m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.LowThreshold =
                        (short)a_objChannel.UnCalValue(m_fltLoThreshold - m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.HighReturn =
                        (short)a_objChannel.UnCalValue(m_fltHiThreshold - m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.LowReturn =
                        (short)a_objChannel.UnCalValue(m_fltLoThreshold + m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.EventTrigger |= 3;
                    break;
                // Inside-range uses the same four points as out-of-range; only the code, 4, tells
                // them apart.
                case enEventType.EVENT_INTHRES:
                    a_objOutputTrigger.HighThreshold =
                        (short)a_objChannel.UnCalValue(m_fltHiThreshold + m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.LowThreshold =
                        (short)a_objChannel.UnCalValue(m_fltLoThreshold - m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.HighReturn =
                        (short)a_objChannel.UnCalValue(m_fltHiThreshold - m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.LowReturn =
                        (short)a_objChannel.UnCalValue(m_fltLoThreshold + m_fltDeadband, false, false, (eCVRNumber)m_ucCVR);
                    a_objOutputTrigger.EventTrigger |= 4;
                    break;
                // Volume triggers send no thresholds, only the volume count, with code 5.
                case enEventType.EVENT_VOLACTIVE:
                    a_objOutputTrigger.EventTrigger |= 5;
                    a_objOutputTrigger.VolumeThreshold = m_intVolThres;
                    break;
                // Assigning here instead of ORing also clears the polarity bit, so an unsupported
                // type is sent as 0.
                default:
                    a_objOutputTrigger.EventTrigger = 0;
                    break;
            }

            return (0);
        }

        /// <summary>
        /// Unpacks the data in the MsgData block to the class data
        /// </summary>
        public int UnPackOutputBlock(
            int a_intOutput,
            DigitalOutput objDigOutput,
            CmdOutputTrigger a_objOutputTrigger,
            Channel a_objChannel)
        {
            float fltPresentThres = 0;
            float fltPresentReturn = 0;

            m_ucCVR = a_objOutputTrigger.CVR;
            // The output number is taken from the argument and is reset to -1 below if the code is
            // not recognised.
            m_intOutput = a_intOutput;
            objDigOutput.ActiveHigh = (Convert.ToBoolean(a_objOutputTrigger.EventTrigger & (1 << 7))) ? true : false;
            // The output is marked as taken by default; only an unrecognised code frees it again.
            objDigOutput.OutputAvailable = false;
            // This changes the caller's message object, so EventTrigger read after this call no
            // longer shows bit 7.
            a_objOutputTrigger.EventTrigger &= 0x7F; // clear out the output is high
            switch (a_objOutputTrigger.EventTrigger)
            {
                case 1:
                    m_intEventType = enEventType.EVENT_GTTHRES;
                    break;
                case 2:
                    m_intEventType = enEventType.EVENT_LTTHRES;
                    break;
                case 3:
                    m_intEventType = enEventType.EVENT_OUTTHRES;
                    break;
                case 4:
                    m_intEventType = enEventType.EVENT_INTHRES;
                    break;
                case 5:
                    m_intEventType = enEventType.EVENT_VOLACTIVE;
                    break;
                // Unknown codes, including the 0 that PackOutputBlock writes for unsupported
                // types, leave the event unset and release the output.
                default:
                    System.Diagnostics.Debug.WriteLine("What's going on here?");
                    m_intEventType = enEventType.EVENT_NOTSET;
                    m_intOutput = -1;
                    objDigOutput.OutputAvailable = true;
                    break;
            }

            // Threshold decoding matches UnPackEventBlock and also runs for EVENT_NOTSET. Volume
            // triggers instead keep their previous thresholds and deadband and only read the
            // volume count.
            if (m_intEventType != enEventType.EVENT_VOLACTIVE)
            {
                m_fltDeadband = (a_objOutputTrigger.HighThreshold - a_objOutputTrigger.HighReturn) / 2;

                // convert the deadbands back into the internal values.
                m_fltHiThreshold =
                    (float)a_objChannel.CalValue(
                        a_objOutputTrigger.HighThreshold - (int)m_fltDeadband,
                        true, false, (eCVRNumber)m_ucCVR);

                m_fltLoThreshold =
                     (float)a_objChannel.CalValue(
                        a_objOutputTrigger.LowThreshold + (a_objOutputTrigger.LowReturn - a_objOutputTrigger.LowThreshold) / 2,
                        true, false, (eCVRNumber)m_ucCVR);

                // now correct the deadband setting
                if (m_intEventType == enEventType.EVENT_GTTHRES)
                {
                    // pick a point in the middle of the deadband.
                    fltPresentThres =
                        (float)a_objChannel.CalValue(
                            a_objOutputTrigger.HighThreshold,
                            true, false, (eCVRNumber)m_ucCVR);

                    fltPresentReturn =
                        (float)a_objChannel.CalValue((int)(a_objOutputTrigger.HighReturn),
                        true, false, (eCVRNumber)m_ucCVR);

                    m_fltDeadband = (fltPresentThres - fltPresentReturn) / 2f;
                }
                else
                {
                    // As in UnPackEventBlock, every type except EVENT_GTTHRES, including
                    // EVENT_INTHRES, measures the deadband from the low pair.
                    fltPresentThres =
                        (float)a_objChannel.CalValue((a_objOutputTrigger.LowThreshold),
                        true, false, (eCVRNumber)m_ucCVR);

                    fltPresentReturn =
                        (float)a_objChannel.CalValue((int)(a_objOutputTrigger.LowReturn),
                        true, false, (eCVRNumber)m_ucCVR);

                    m_fltDeadband = (fltPresentReturn - fltPresentThres) / 2f;
                }
            }
            else
            {
                m_intVolThres = a_objOutputTrigger.VolumeThreshold;
            }
            return (0);
        }
    }
}
