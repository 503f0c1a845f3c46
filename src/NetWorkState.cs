/// <summary>
/// State of the game socket, reported by AsynchronousSocket to AsynchronousClient and NetSocket
/// (passed on as int to the heartbeat).
/// </summary>
public enum NetWorkState
{
    CLOSED,
    CONNECTING,
    CONNECTED,
    DISCONNECTED,
    ERROR,
    TIMEOUT
}
