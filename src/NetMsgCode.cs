/// <summary>
/// Request types (NetReq.m_request_type, one send queue each) of the account server. The game
/// server's fixed types are 0, 16 and 99 (and NetSocketProtocol.DBCommand), so the account
/// requests take a number of their own.
/// </summary>
public enum NetMsgCode
{
    MailLoginReq = 1001,
}
