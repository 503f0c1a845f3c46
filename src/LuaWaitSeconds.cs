/*
 * A timer table for Lua waits. AddWaitSeconds stores a start time and an interval in a slot and
 * returns the slot's index. CheckWait, driven by LuaWaitSecondsHelper, calls the Lua function
 * CheckCoroutine with the index of each expired slot. Freed slots are marked with interval -1 and
 * reused. Init must run first, because the list and the helper are created there.
 */
using UnityEngine;
using LuaInterface;

public static class LuaWaitSeconds 
{
    public static LuaWaitSecondsHelper waitforsecondHelper;
    const float INVALID_INTERVAL = -1f;
    /// <summary>
    /// One wait slot: the time it was added, in realtimeSinceStartup, and its length in seconds; an
    /// interval of -1 marks a free slot.
    /// </summary>
    public struct WaitSecondPair 
    {
        public float m_add_time;
        public float m_interval;
    }
    static BetterList<WaitSecondPair> m_wait_list;
    static string m_call_func_name = "CheckCoroutine";
    public static LuaFunction m_lua_func = null;
    static object[] m_call_param = new object[1];

    public static void Init(LuaState lua) 
    {
        waitforsecondHelper = Manager.GetManagerObj().AddComponent<LuaWaitSecondsHelper>();
        m_wait_list = new BetterList<WaitSecondPair>();
        m_lua_func = lua.GetFunction(m_call_func_name, true);
    }

    /// <summary>
    /// Reuses the first free slot or appends a new one. For example, with intervals [2.0, -1, 0.5],
    /// a new wait takes index 1.
    /// </summary>
    public static int AddWaitSeconds(float interval) {
        int wait_index = -1;
        for (int i = 0; i < m_wait_list.size; i++) {
            if (m_wait_list[i].m_interval == INVALID_INTERVAL) {
                wait_index = i;
                break;
            }
        }
        WaitSecondPair wait_pair = new WaitSecondPair();
        wait_pair.m_add_time = Time.realtimeSinceStartup;
        wait_pair.m_interval = interval;
        if(wait_index != -1){
            m_wait_list[wait_index] = wait_pair;
        }else{
            m_wait_list.Add(wait_pair);
            wait_index = m_wait_list.size - 1;
        }

        // A zero interval asks for a check at the end of the current frame instead of waiting for
        // the next fifth frame.
        if (interval == 0 && waitforsecondHelper != null) {
            waitforsecondHelper.CheckForEndOfFrame();
        }
        return wait_index;
    }
    public static void RemoveWait(int index) {
        // An index past the end is ignored; otherwise the slot is marked free.
        if(index < m_wait_list.size){
            WaitSecondPair wait_pair = new WaitSecondPair();
            wait_pair.m_add_time = 0;
            wait_pair.m_interval = INVALID_INTERVAL;
            m_wait_list[index] = wait_pair;
        }
    }
    public static void CheckWait(){
        if(m_lua_func == null){
            return;
        }
        for (int i = 0; i < m_wait_list.size; i++) {
            WaitSecondPair wait_pair = m_wait_list[i];
            if(wait_pair.m_interval == INVALID_INTERVAL){
                continue;
            }
            // Expiry is strict: elapsed time must exceed the interval. realtimeSinceStartup
            // ignores Time.timeScale, so pausing the game does not delay waits.
            if (Time.realtimeSinceStartup - m_wait_list[i].m_add_time > m_wait_list[i].m_interval) {
                //这里为了避免lua函数内再有waitforseconds, 因此把这个位放到调用lua之前
                RemoveWait(i);

                if(m_lua_func != null){
                    // The one-element argument array is shared by every call; the slot index is
                    // the only argument passed.
                    m_call_param[0] = i;
                    m_lua_func.Call(m_call_param);                    
                }
            }
        }
    }
}
