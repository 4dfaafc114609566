/*
 * Declares the result codes, progress-update kinds, modem string indexes and dial modes used by
 * the logger communication code. All four are plain enums whose members start at an explicit zero
 * and count up by one.
 */
namespace DalleRex.PrimeLogControl
{
    /// <summary>
    /// Result of a logger communication step. COMMS_NO_ERR is 0, so the COMMS_ codes after it run
    /// from 1 to 48 and MODEM_DISCONNECT_NORMAL is 49.
    /// </summary>
    public enum enComms
    {
        COMMS_NO_ERR = 0,
        COMMS_ABORTED,
        COMMS_COMMS_ERR,
        COMMS_LOGINFO_ERR,
        COMMS_SITEINFO_ERR,
        COMMS_LOWBATTERY,
        COMMS_DIGINFO_ERR,
        COMMS_ANAINFO_ERR,
        COMMS_INCOMPAT_ERR,
        COMMS_CLRMEM_ERR,
        COMMS_SETTIME_ERR,
        COMMS_RDPRESK0_ERR,
        COMMS_RDPCAL_ERR,
        COMMS_RDNONLIN_ERR,
        COMMS_RDTRANS_ERR,
        COMMS_RDVOLTGAIN_ERR,
        COMMS_RDVOLTIMP_ERR,
        COMMS_RDVOLTOFFSET_ERR,
        COMMS_RDCURRGAIN_ERR,
        COMMS_RDCURRIMP_ERR,
        COMMS_RDCURROFFSET_ERR,
        COMMS_RDSENS_ERR,
        COMMS_SETSENS_ERR,
        COMMS_SETSAMP_ERR,
        COMMS_AUTOZERO_ERR,
        COMMS_RDMEMALLOC_ERR,
        COMMS_ALLOCEVENT_ERR,
        COMMS_RDLOGFUNC_ERR,
        COMMS_SETLOGFUNC_ERR,
        COMMS_WRITEHOST_ERR,
        COMMS_RDHOST_ERR,
        COMMS_SETBATT_ERR,
        COMMS_RDNVR_ERR,
        COMMS_RDCVR_ERR,
        COMMS_RDDATA_ERR,
        COMMS_SETEVENT_ERR,
        COMMS_RDEVENT_ERR,
        COMMS_LOGFUNC_TIME_ERR,
        COMMS_SETLOOKUP_ERR,
        COMMS_RDLOOKUP_ERR,
        COMMS_RDRAM_ERR,
        COMMS_WRRAM_ERR,
        COMMS_WRCVR_ERR,
        COMMS_STARTSTOP_ERR,
        COMMS_CONNECT_ERR,
        COMMS_RDPHONENUM_ERR,
        COMMS_SETPHONENUM_ERR,
        COMMS_RDMODEMSTRING_ERR,
        COMMS_SETMODEMSTRING_ERR,
        MODEM_DISCONNECT_NORMAL,
        MODEM_NODIALTONE,
        MODEM_NOMODEM,
        MODEM_NOANSWER,
        MODEM_CONNECT_CANCELLED,
        MODEM_CONNECT_OUTOFORDER,
        MODEM_CONNECT_UNKNOWN_ERR
    }

    /// <summary>
    /// Selects what a progress update carries: text, a value, a maximum or a single step, numbered
    /// 0 to 3.
    /// </summary>
    public enum enProgressType
    {
        PROGRESS_SETTEXT = 0,
        PROGRESS_SETVALUE,
        PROGRESS_SETMAX,
        PROGRESS_PERFORMSTEP
    }

    /// <summary>
    /// Index of each modem command string, from 0 for Init to 4 for HangUp, giving five strings.
    /// </summary>
    public enum enModemStringOffsets
    {
        Init = 0,
        Dial,
        Answer,
        Offline,
        HangUp
    }

    /// <summary>
    /// How a modem connection is made; Manual is 0 and AutoAnswer is 2.
    /// </summary>
    public enum enDialType
    {
        Manual = 0,
        Automatic,
        AutoAnswer
    }
}
