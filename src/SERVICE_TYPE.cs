/// <summary>
/// Socket service types, one numbering shared with client_netio_protocol.SERVICES_TYPE (the
/// request side) and the server. CLIENT_NTF_* are reply/push types: AsynchronousClient lets through
/// only 2004, 2006, 2011, 2013 (the replies matched by seq: KEEP_ALIVE, NET_UPDATE,
/// BEGIN/END_DATA_UPDATE) and 2008, 2014, 2015 (the pushes: DB_UPDATED, KICK_OUT, SERVER_REBOOT);
/// 2002 is dropped. CLIENT_REQ_* are compared with NetReq.m_service_type, which holds a
/// SERVICES_TYPE: the default 2003 (Client_Main, ordinary requests) is PLAY_STORY, so their
/// replies keep the link alive without resyncing time; Http_GM (first login_get) is LOGIN, whose
/// reply sets uid, sid and game time; Connection_BeginSocket (the heartbeat) is CONNECT.
/// </summary>
public enum SERVICE_TYPE
{
    CLIENT_REQ_CONNECT = 2001,
    CLIENT_REQ_PLAY_STORY = 2003,
    CLIENT_NTF_NET_UPDATE = 2004,
    CLIENT_REQ_BEAT = 2005,
    CLIENT_NTF_KEEP_ALIVE = 2006,
    CLIENT_REQ_LOGIN = 2007,
    CLIENT_NTF_DB_UPDATED = 2008,
    CLIENT_REQ_CREATE_ROLE = 2009,
    CLIENT_NTF_BEGIN_DATA_UPDATE = 2011,
    CLIENT_NTF_END_DATA_UPDATE = 2013,
    CLIENT_NTF_KICK_OUT = 2014,
    CLIENT_NTF_SERVER_REBOOT = 2015,
}
