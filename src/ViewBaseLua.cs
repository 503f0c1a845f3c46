/*
 * ViewBase subclass that runs Init in Start, then fires InitFinshCallback once and clears it; a
 * callback assigned after Start never runs.
 */
using UnityEngine;
using System;
using System.Collections;

public class ViewBaseLua : ViewBase
{
    public ViewBaseLua()
    { }

    private void Start()
    {
        Init();
        if(InitFinshCallback != null)
        {
            InitFinshCallback();
            InitFinshCallback = null;
        }
    }

    public override bool OnMessage(string msg_name, Hashtable msg_param)
    {
        return base.OnMessage(msg_name, msg_param);
    }

    public System.Action InitFinshCallback;
}
