/*
 * Holds the Transforms that Util.GetAllTrans collects from a root for the given names, and looks
 * them up by name.
 */
using System.Collections;
using UnityEngine;

public class NeedTrans
{
    private Hashtable m_hash = new Hashtable();

    //通过解析need_list 找到需要的变量
    public NeedTrans(Transform root ,string[] need_names)
    {
        Util.GetAllTrans(root, need_names, ref m_hash);
    }

    public Transform GetTrans(string name)
    {
        // Hashtable returns null for an absent key, and the as cast gives null for a non-Transform
        // value, so an unknown name yields null rather than throwing.
        return m_hash[name] as Transform;
    }

    public Transform this[string name]
    {
        get { return GetTrans(name); }
    }
}
