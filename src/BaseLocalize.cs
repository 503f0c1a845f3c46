/*
 * Global registry of enabled StaticLocalize components and the lookup delegate they translate keys
 * through; LocalizeAll re-applies translations to each one, for example after SetGet installs a
 * new lookup.
 */
using UnityEngine;

public class BaseLocalize : MonoBehaviour
{
    public delegate string GetFunc(string key);
    static BetterList<StaticLocalize> m_need_localize = new BetterList<StaticLocalize>();
    public static GetFunc GetLabel;

    public static void AddLocalize(StaticLocalize sl)
    {
        m_need_localize.Add(sl);
    }

    public static void RemoveLocalize(StaticLocalize sl)
    {
        m_need_localize.Remove(sl);
    }

    public static void LocalizeAll()
    {
        for (int i = 0; i < m_need_localize.size; i++)
        {
            m_need_localize[i].OnLocalize();
        }
    }
    public static void SetGet(GetFunc func)
    {
        GetLabel = func;
    }
}
