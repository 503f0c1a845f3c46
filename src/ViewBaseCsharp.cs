/*
 * ViewBase subclass adding no behavior; OnMessage forwards to the base, which returns true.
 */
using UnityEngine;
using System.Collections;

public class ViewBaseCSharp : ViewBase
{
    public ViewBaseCSharp()
    { }

    public override bool OnMessage(string msg_name, Hashtable msg_param)
    {
        return base.OnMessage(msg_name, msg_param);
    }
}
