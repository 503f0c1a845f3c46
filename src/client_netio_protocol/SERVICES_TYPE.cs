namespace client_netio_protocol
{
  /// <summary>
  /// ClientRequest.service_type, in the numbering of SERVICE_TYPE (see there). Rank, chat and
  /// resource requests get numbers of their own after the main server's.
  /// </summary>
  public enum SERVICES_TYPE
  {
    Connection_BeginSocket = (int)SERVICE_TYPE.CLIENT_REQ_CONNECT,
    Client_Main = (int)SERVICE_TYPE.CLIENT_REQ_PLAY_STORY,
    Http_GM = (int)SERVICE_TYPE.CLIENT_REQ_LOGIN,
    Http_Rank = 2016,
    Http_Chat = 2017,
    HTTP_RESOURCE = 2018,
  }
}
