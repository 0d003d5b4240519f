namespace solvoDor.iQFileScan
{
    /// <summary>
    /// A template's alert rule: one of the send modes, OnlyIfSave (kept results only when a mail
    /// went out) as a flag bit on top, or DontSend.
    /// </summary>
    public enum AlertOptions
    {
        DontSend = -1,
        SendAlways = 0,
        SendIfMore = 1,
        SendIfFewer = 2,
        OnlyIfSave = 0x80
    }
}
