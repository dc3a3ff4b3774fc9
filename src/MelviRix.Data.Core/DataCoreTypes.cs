namespace MelviRix.Data.Core
{
    /// <summary>
    /// Reports how far a long device operation has got, from 0 to 100.
    /// </summary>
    public delegate void ReportProgressFunc(int progress);

    public enum LoginErrorCode
    {
        None,
        UserFull,
        PasswordNG,
        NoResponse,
    }

    /// <summary>
    /// Channel kind kept in ChannelInfo.type; INS and DI are the values the AI channels write for
    /// the same kinds.
    /// </summary>
    public enum ChType
    {
        INS = 4,
        DI = 2561,
        DO = 2562,
    }

    /// <summary>
    /// NONE marks an alarm slot without an alarm; MAXTYPE is the number of alarm slots a channel
    /// holds.
    /// </summary>
    public enum AlarmType
    {
        NONE = 0,
        MAXTYPE = 4,
    }
}
