namespace ConetCommon.Logs
{
    /// <summary>
    /// ログレベル. The spellings are the ones the callers use; each is written as its own name.
    /// </summary>
    public enum LogLevels
    {
        Trace,
        Detail,
        Valid,
        Info,
        INF,
        INFO,
        Information,
        INFORMATION,
        Warning,
        WARNING,
        Warn,
        WARN,
        WRN,
        Error,
        ERROR,
        FAL,
        Critical,
    }
}
