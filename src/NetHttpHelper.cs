/*
 * Starts one NetHttp.SendRequest coroutine each frame; StopAll cancels in-flight requests.
 */
using UnityEngine;

public class NetHttpHelper : MonoBehaviour
{
    void Update()
    {
        StartCoroutine(NetHttp.SendRequest());
    }

    public void StopAll()
    {
        StopAllCoroutines();
    }
}
