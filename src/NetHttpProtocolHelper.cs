/*
 * Drives NetHttpProtocol each frame: send, mark processable, then settle sessions.
 */
using UnityEngine;

public class NetHttpProtocolHelper : MonoBehaviour
{
    void Update()
    {
        NetHttpProtocol.SendPkg();
        NetHttpProtocol.HandleCanProcessReq();
        NetHttpProtocol.HandleRequestStatus();
    }
}
