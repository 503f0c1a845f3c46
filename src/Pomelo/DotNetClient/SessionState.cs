namespace Pomelo.DotNetClient
{
    /// <summary>
    /// What a ResponseObject is reading. RECIEVING_HEAD must be 0: a new ResponseObject starts
    /// reading the header without Reset().
    /// </summary>
    public enum SessionState
    {
        RECIEVING_HEAD = 0,
        RECIEVING_BODY = 1
    }
}
