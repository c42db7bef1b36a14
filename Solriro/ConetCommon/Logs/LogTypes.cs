namespace ConetCommon.Logs
{
    /// <summary>
    /// ログ種別 (which part of the program wrote the line).
    /// </summary>
    public enum LogTypes
    {
        None,
        Normal,
        Default,
        Common,
        Application,
        App,
        Program,
        Software,
        System,
        Operation,
        Connect,
        Database,
        Design,
        DESIGN,
        Debag,
        Debug,
        Error,
        ERROR,
        Else,
        HGT,
        IG,
        OCCURRED,
        TOOL,
        User1,
        Assert,
        DialogOk,
        WORK,
    }
}
