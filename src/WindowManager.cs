using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Static window registry. Window prefabs are instantiated under one UI root and pooled by name in
/// s_window_pool. Their page layout is stretched to the screen's aspect ratio. State queries scan
/// the root's direct children by name, and Init must run before any other member because
/// s_window_pool and s_root are only set there.
/// </summary>
public class WindowManager : Manager
{

    /// <summary>
    /// Pool capacity given to the ObjectPool constructor. WindowPreAddCallback also uses it as its
    /// threshold: once the pool holds 7 or more windows, every evictable window is deleted.
    /// </summary>
    public static int MAX_WINDOW_NUM = 7;

    /// <summary>
    /// Keyed by the full window object name, which is the plugin name plus WINDOW_END (for example
    /// "Shop_uiwindow"), or the explicit obj_name passed to GetPluginTrans.
    /// </summary>
    public static ObjectPool<string, Transform> s_window_pool;
    public static Transform s_root;
    public static string s_root_name = "prefab/ui/UI_root";
    public static string s_window_path = "prefab/ui/ui_window/";
    /// <summary>
    /// GetPluginTrans tries this folder first when height/width is below 1.45. If nothing loads
    /// from it, it falls back to s_window_path.
    /// </summary>
    public static string s_window_ipad_path = "prefab/ui/ui_window_ipad/";
    /// <summary>
    /// GetPluginTrans tries this folder first when height/width is above 1.78. If nothing loads
    /// from it, it falls back to s_window_path.
    /// </summary>
    public static string s_window_other_path = "prefab/ui/ui_window_other/";
    /// <summary>
    /// Every managed window's object name ends with this suffix. The scans below rely on that to
    /// tell windows from other children of s_root, and stripping it gives the plugin name used in
    /// MsgHelper.Action messages.
    /// </summary>
    public static string WINDOW_END = "_uiwindow";

    /// <summary>
    /// Applied only when NeedAdjustOffsetUpWindow is true. Footers and viewport bottoms rise by
    /// 110. Colliders lose 110 of height while their centre rises 55, which lifts the bottom edge
    /// by 110 and leaves the top edge in place.
    /// </summary>
    public static int offset_up_height = 110;

    /// <summary>
    /// Maps plugin name to the WindowSize last passed to ReAdjustPluginTrans, so the next
    /// readjustment measures its change from that size. GetPluginTrans does not write to it.
    /// </summary>
    private static Hashtable window_size = new Hashtable();

    private struct WindowSize
    {
        public int height;
        public int width;
    }

    /// <summary>
    /// Cache of plugin name to window object name, filled on first use by GetAtive so the
    /// concatenation happens once per plugin.
    /// </summary>
    static Dictionary<string, string> m_plugin_to_win_name = new Dictionary<string, string>();
    /// <summary>
    /// Built lazily on first call, and never modified after that.
    /// </summary>
    static List<string> m_only_main_ignore_window_list = null;
    static List<string> m_only_openwith_ignore_window_list = null;
    static List<string> m_can_action_ignore_list = null;

    /// <summary>
    /// Creates the pool and wires its three callbacks before any window is added, then instantiates
    /// the root prefab and hands it to the UI camera manager.
    /// </summary>
    public static void Init()
    {
        s_window_pool = new ObjectPool<string, Transform>(MAX_WINDOW_NUM);
        s_window_pool.HandlePreAddCallback = WindowPreAddCallback;
        s_window_pool.CanRemove = WindowCanRemove;
        s_window_pool.HandleRemove = WindowRemove;

        s_root = ResourceManager.LoadInstantiate(s_root_name).transform;
        // Lifts the freshly instantiated root 100 units above its prefab position.
        s_root.localPosition += Vector3.up * 100f;

        UICameraManeger.GetInstance().Init(s_root);
    }

    public static void UnInit()
    {
        // Each pooled key has WINDOW_END stripped, so "Shop_uiwindow" broadcasts the action built
        // from "Shop" and "action_uninit". This happens before the pool is cleared, while the
        // windows still exist.
        foreach (var pair in s_window_pool.GetObjectHash())
        {
            string name = MsgHelper.Action(pair.Key.Replace(WINDOW_END, string.Empty), "action_uninit");
            MsgManager.Broadcast(name, null);
        }
        s_window_pool.Clear();

        window_size.Clear();
        // Destroying the root also destroys every window parented under it, pooled or not.
        MonoBehaviour.DestroyImmediate(s_root.gameObject);
    }

    /// <summary>
    /// Returns the pooled window if present. Otherwise, only when force is true, it instantiates,
    /// lays out, pools, hides and announces a new one; with force false a missing window yields
    /// null. An empty obj_name defaults to plugin_name + WINDOW_END.
    /// </summary>
    public static Transform GetPluginTrans(string plugin_name, bool force, string obj_name = "")
    {
        Transform window = null;
        if (obj_name == string.Empty)
        {
            obj_name = plugin_name + WINDOW_END;
        }
        if (!s_window_pool.GetObject(obj_name, ref window))
        {
            if (force)
            {
                GameObject prefab = null;
                int adjust_height_base = 1334;
                // Aspect is height/width. For 1334x750, rate is about 1.78, so only the default
                // folder is used. For 2048x1536, rate is 1.33, so the iPad folder is tried with a
                // 1000 base height. For 2436x1125, rate is 2.17, so the other folder is tried and
                // the base stays 1334.
                double rate = 1d * Screen.height / Screen.width;
                if (rate < 1.45)
                {
                    UnityEngine.Debug.LogError("Load ipad window:" + obj_name);
                    prefab = ResourceManager.LoadInstantiate(s_window_ipad_path + obj_name);
                    adjust_height_base = 1000;
                }
                else if (rate > 1.78)
                {
                    UnityEngine.Debug.LogError("Load other window" + obj_name);
                    prefab = ResourceManager.LoadInstantiate(s_window_other_path + obj_name);
                }
                // Runs when no variant folder applied or the variant load came back null. The base
                // is reset to 1334 because the default-folder prefabs use that layout.
                if (prefab == null)
                {
                    prefab = ResourceManager.LoadInstantiate(s_window_path + obj_name);
                    adjust_height_base = 1334;
                }
                if (prefab == null)
                {
                    Debuger.LogError("[GetPluginTrans]: window not exist! : " + plugin_name);
                    return null;
                }

                window = prefab.transform;
                window.parent = s_root;
                window.localScale = Vector3.one;
                window.localPosition = Vector3.zero;
                // The layout is computed against a 750 base width (the default argument) and the
                // chosen base height.
                AdjustWindowSize(ref window, Screen.height, Screen.width, adjust_height_base);

                s_window_pool.AddObject(obj_name, window);
                // Hidden right after pooling, so a new window starts closed. An inactive window is
                // also what WindowCanRemove treats as evictable.
                Util.SetActive(window, false);

                // Listeners of the plugin's "action_init" message receive the new window under the
                // "trans" key.
                Hashtable info = new Hashtable();
                info.Add("trans", window);
                MsgManager.Broadcast(MsgHelper.Action(plugin_name, "action_init"), info);
            }
        }
        return window;
    }

    /// <summary>
    /// True only after login and outside "DragonScene". The Iap and Tip windows are always
    /// excluded, and for them the footer and collider lift by offset_up_height is skipped.
    /// </summary>
    public static bool NeedAdjustOffsetUpWindow(Transform trans)
    {
        bool isMain = BinDatabase.LoginOver && SceneManager.GetCurScene() != "DragonScene";
        if(isMain)
        {
            if(trans.name == "Iap_uiwindow" || trans.name == "Tip_uiwindow" )
            {
                return false;
            }
        }
        return isMain;
    }
    /// <summary>
    /// Stretches a window built for baseHeight x baseWidth to the proportions of sHeight x sWidth.
    /// Headers move up by half the extra height, footers move down by half, and scroll areas and
    /// backgrounds grow by the full amount. Main and Hero windows are left untouched.
    /// </summary>
    static void AdjustWindowSize(ref Transform uiwindow
        , int sHeight, int sWidth
        , int baseHeight = 1334, int baseWidth = 750
        , bool has_adjusted = false)
    {
        if (uiwindow.name == "Main_uiwindow" || uiwindow.name == "Hero_uiwindow")
            return;
        int base_height = baseHeight;
        int base_width = baseWidth;
        // Integer arithmetic: 750*2436/1125 truncates 1624.32 to 1624. That gives an offset of
        // 1624-1334 = 290, so headers rise 145 and footers drop 145. For 1334x750 the offset is 0.
        int real_height = base_width * sHeight / sWidth;

        int offset_height = real_height - base_height;

        // ReAdjustPluginTrans passes has_adjusted = true, so the 110 lift already applied at
        // creation is not added a second time.
        bool need_adjust_down = NeedAdjustOffsetUpWindow(uiwindow) && !has_adjusted;
        for (int i = 0; i < uiwindow.childCount; ++i)
        {
            Transform child = uiwindow.GetChild(i);
            // Only direct children whose name contains "_page" are laid out, and only their direct
            // children are classified. The header test runs first, so a name containing both
            // "header" and "content" is treated as a header.
            if (child.name.Contains("_page"))
            {
                for (int j = 0; j < child.childCount; ++j)
                {
                    Transform cc = child.GetChild(j);
                    //不需要单独调整height
                    if (cc.name.Contains("header") || cc.name.Contains("Header"))
                    {
                        cc.localPosition += new Vector3(0, offset_height / 2f, 0);
                    }
                    else if (cc.name.Contains("footer") || cc.name.Contains("Footer"))
                    {
                        //页脚, 向下移
                        cc.localPosition += new Vector3(0, -1f * offset_height / 2f, 0);
                        if (need_adjust_down)
                        {
                            cc.localPosition += new Vector3(0, offset_up_height, 0);
                        }
                    }
                    else if (cc.name.Contains("content") || cc.name.Contains("Content"))
                    {
                        // Each collider keeps its centre and grows by the full offset, so its
                        // edges move by half the offset each way, matching the header and footer
                        // shifts.
                        var obj_list = Util.GetAllTransContains(cc, "_list_panel");
                        foreach (var obj in obj_list)
                        {
                            var collider = obj.GetComponent<BoxCollider>();
                            if (collider != null)
                            {
                                collider.size += new Vector3(0, offset_height);

                                if(need_adjust_down)
                                {
                                    collider.center += new Vector3(0, offset_up_height / 2f);
                                    collider.size -= new Vector3(0, offset_up_height);
                                }
                            }
                        }

                        // Used as a set of viewport corner transforms already moved, so a corner
                        // shared by several scroll cameras is shifted only once.
                        Hashtable top_bottom_adjust = new Hashtable();
                        var camera_list = Util.GetAllTransContains(cc, "_scroll_camera");
                        //只有相应的窗口开启了ui camera才会存在这个节点
                        foreach (var obj in camera_list)
                        {
                            var re = obj.GetComponent<UIViewport>();
                            var top_left = re.topLeft;
                            if(!top_bottom_adjust.Contains(top_left))
                            {
                                top_left.localPosition += new Vector3(0, offset_height / 2f, 0);
                                top_bottom_adjust.Add(top_left, string.Empty);
                            }

                            var bottom_right = re.bottomRight;
                            if (!top_bottom_adjust.Contains(bottom_right))
                            {
                                bottom_right.localPosition += new Vector3(0, -1f * offset_height / 2f, 0);
                                top_bottom_adjust.Add(bottom_right, string.Empty);

                                // Only the bottom corner gets the extra lift, mirroring the footer
                                // rise, and only the first time that corner is seen.
                                if(need_adjust_down)
                                {
                                    bottom_right.localPosition += new Vector3(0, offset_up_height, 0);
                                }
                            }

                            var collider = obj.GetComponent<BoxCollider>();
                            if (collider)
                            {
                                collider.size += new Vector3(0, offset_height);

                                if (need_adjust_down)
                                {
                                    collider.center += new Vector3(0, offset_up_height / 2f);
                                    collider.size -= new Vector3(0, offset_up_height);
                                }
                            }
                        }

                        var scroll_obj_list = Util.GetAllTransContains(cc, "_scroll_view");
                        foreach (var obj in scroll_obj_list)
                        {
                            var collider = obj.GetComponent<BoxCollider>();
                            if (collider)
                            {
                                collider.size += new Vector3(0, offset_height);

                                if (need_adjust_down)
                                {
                                    collider.center += new Vector3(0, offset_up_height / 2f);
                                    collider.size -= new Vector3(0, offset_up_height);
                                }
                            }
                        }

                        // Moving panels shift up by half the offset, plus 55 when the footer lift
                        // applies, instead of being resized.
                        obj_list = Util.GetAllTransContains(cc, "_moving_panel");
                        foreach (var obj in obj_list)
                        {
                            obj.localPosition += new Vector3(0, offset_height / 2f);
                            if (need_adjust_down)
                            {
                                obj.localPosition += new Vector3(0, offset_up_height / 2f);
                            }
                        }


                        var content_bg_list = Util.GetAllTransContains(cc, "_content_bg");
                        //成员的UITexture会一同高度变化, 其他的任然居中
                        int _j = 0;
                        for (; _j < content_bg_list.Count; ++_j)
                        {
                            var bg = content_bg_list[_j];

                            UIWidget sprite = bg.GetComponent<UIWidget>();
                            //注意UIWidget的size和pivot属性

                            var original_size = sprite.localSize;
                            var original_center = sprite.localCenter;


                            var original_pos = bg.localPosition;
                            // The new rect's bottom is centre.y - (h+offset)/2 + offset/2, which
                            // equals centre.y - h/2, the old bottom edge. For h = 1000 and offset
                            // 290, the rect spans 1290 with its bottom unchanged.
                            var size = new Vector2(original_size.x, original_size.y+offset_height);
                            sprite.SetRect(
                            original_center.x - size.x / 2,
                            original_center.y - size.y / 2 + offset_height / 2f,
                            size.x, size.y);
                            // The transform position is restored after SetRect, so only the
                            // widget's rect data changes and the background node itself does not
                            // move.
                            bg.localPosition = original_pos;
                        }

                    }
                }

            }

            // Checked for every direct child of the window, independently of the "_page" branch
            // above. The popup root shifts down by half the offset.
            if (child.name.Contains("pop_window_down_root"))
            {
                //只有一个UITexture目前还没有 单独处理高度, 当前世界boss不需要单独,目前UITexture在preload的时候设置高度取得高度做ratio, 然后根据150高度计算出ratio后设置对应的值, 所以此刻已经设置过了. Util::FitUITexture
                child.localPosition -= new Vector3(0, offset_height / 2f, 0);

                //另阔背景可以设置高度中心点
                Transform tran = Util.GetTrans(child, "ui_mask_layer");
                if (tran != null)
                {
                    // Const.IS_ART selects whether the mask is read as a UITexture or as a
                    // UISprite. Either way it gets a bottom pivot and a height equal to
                    // real_height.
                    if (Const.IS_ART)
                    {
                        UITexture bg = tran.GetComponent<UITexture>();
                        if (bg != null)
                        {
                            bg.pivot = UIWidget.Pivot.Bottom;
                            bg.height = real_height;
                        }
                    }
                    else
                    {
                        UISprite bg = tran.GetComponent<UISprite>();
                        if (bg != null)
                        {
                            bg.pivot = UIWidget.Pivot.Bottom;
                            bg.height = real_height;
                        }
                    }

                    var collider = tran.GetComponent<BoxCollider>();
                    if (collider != null)
                    {
                        // Raises the mask collider's centre by half the base height, for example
                        // 667 for a 1334 base.
                        collider.center += new Vector3(0, base_height / 2f);
                    }
                }
            }
        }//for
    }

    /// <summary>
    /// Re-lays out an already pooled window for a new height and width. Missing windows are not
    /// created, and null is returned for them. Each call measures its change from the size stored
    /// by the previous call, so successive calls chain.
    /// </summary>
    public static Transform ReAdjustPluginTrans(string plugin_name, int height, int width)
    {
        Transform window = null;
        string obj_name = plugin_name + WINDOW_END;
        if (s_window_pool.GetObject(obj_name, ref window))
        {
            //取得窗口初始化时的窗口大小
            WindowSize winds;
            // The stored size is taken and removed, so the check below always succeeds and the
            // entry is replaced by the new size.
            if (window_size.ContainsKey(plugin_name))
            {
                winds = (WindowSize)window_size[plugin_name];
                window_size.Remove(plugin_name);
            }
            else
            {
                // With no earlier call, the current screen size serves as the starting layout.
                winds.height = Screen.height;
                winds.width = Screen.width;
            }

            // Example: going from 1334x750 to 1000x750 gives real height 1000 and offset -334.
            // Headers drop 167 and footers rise 167. A later call back to 1334x750 starts from the
            // stored 1000 and reverses that change.
            AdjustWindowSize(ref window, height, width, winds.height, winds.width, true);

            if (!window_size.ContainsKey(plugin_name))
            {
                winds.height = height;
                winds.width = width;
                window_size.Add(plugin_name, winds);
            }

            // Integer halves: with a 1334 screen height and height 1000, y is 667-500 = 167. The
            // window's x and z are kept.
            window.localPosition = new Vector3(window.localPosition.x, Screen.height / 2 - height / 2, window.localPosition.z);

            UnityEngine.Debug.Log(Screen.height + " --- " + (Screen.height / 2 - height / 2));
            s_window_pool.AddObject(obj_name, window);
        }
        return window;
    }
    /// <summary>
    /// Eviction candidate: the window's pool key and its WindowBaseView total node count.
    /// </summary>
    private struct NodeStat
    {
        public int node;
        public string name;
    }

    /// <summary>
    /// When the pool holds at least MAX_WINDOW_NUM windows, every inactive window other than Chat
    /// that carries a WindowBaseView is deleted. Windows without that component are only logged and
    /// stay pooled.
    /// </summary>
    private static void WindowPreAddCallback()
    {
        if (s_window_pool.GetObjectSize() >= MAX_WINDOW_NUM)
        {
            List<NodeStat> pool = new List<NodeStat>();
            foreach (var pair in s_window_pool.GetObjectHash())
            {
                //判断谁可以回收
                if (WindowCanRemove(pair.Key, pair.Value))
                {
                    WindowBaseView wbv = pair.Value.GetComponent<WindowBaseView>();
                    if (wbv == null)
                        UnityEngine.Debug.LogError("PREFAB_ERROR_NO_WindowBaseView:" + pair.Key);
                    else
                    {
                        NodeStat stat = new NodeStat();
                        stat.node = wbv.TotalNodeCount();
                        stat.name = pair.Key;
                        pool.Add(stat);
                    }
                }
            }
            //remove num
            if (pool.Count > 0)
            {
                // The negated comparison sorts by node count in descending order, so counts 40,
                // 120 and 75 are deleted in the order 120, 75, 40.
                pool.Sort((NodeStat x, NodeStat y) => { return -x.node.CompareTo(y.node); });
                foreach (var item in pool)
                {
                    s_window_pool.DeleteObject(item.name);
                }
            }
        }
    }
    /// <summary>
    /// A window is removable only when it is hidden and not on the white list.
    /// </summary>
    static bool WindowCanRemove(string name, Transform trans)
    {
        if (trans.gameObject.activeSelf || IsWhiteListWindow(name))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Chat_uiwindow is the only white-listed name. RemoveAllWindow and pool eviction both skip it.
    /// </summary>
    static bool IsWhiteListWindow(string name)
    {
        if (name.Equals("Chat_uiwindow"))
            return true;
        return false;
    }
    /// <summary>
    /// Registered in Init as the pool's HandleRemove. An active window is added back to the pool
    /// under the same name, and an inactive one is destroyed outright.
    /// </summary>
    static void WindowRemove(string name, Transform trans)
    {
        if (trans.gameObject.activeSelf)
        {
            s_window_pool.AddObject(name, trans);
        }
        else
        {
            GameObject.DestroyImmediate(trans.gameObject);
        }
    }
    /// <summary>
    /// Deactivating before DeleteObject means WindowRemove, if invoked for this entry, sees an
    /// inactive object and destroys it rather than re-adding it. Unknown names are ignored.
    /// </summary>
    public static void RemoveWindow(string name)
    {
        if (s_window_pool.ContainsKey(name))
        {
            s_window_pool[name].gameObject.SetActive(false);
            s_window_pool.DeleteObject(name);
        }
    }
    /// <summary>
    /// Names in not_close must include the suffix. With no root it reports true, and it stops at
    /// the first active window outside the list.
    /// </summary>
    public static bool CheckIsAllClose(List<string> not_close)
    {
        bool close = true;
        if (s_root == null) { return close; }

        var count = s_root.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform window = s_root.GetChild(i);
            if (window.name.EndsWith(WINDOW_END))
            {
                if (!not_close.Contains(window.name))
                {
                    if (window.gameObject.activeSelf)
                    {
                        close = false;
                        break;
                    }
                }
            }
        }
        return close;
    }
    /// <summary>
    /// Only broadcasts the plugin's "action_close" message for each active window outside
    /// not_close. Hiding the window is left to whoever handles that message.
    /// </summary>
    public static void CloseAllWindow(List<string> not_close)
    {
        if (s_root == null) { return; }

        //重叠打开的window处在队尾 倒数遍历
        var count = s_root.childCount;
        for (int i = count - 1; i >= 0; --i)
        {
            Transform window = s_root.GetChild(i);
            if (window.name.EndsWith(WINDOW_END))
            {
                if (!not_close.Contains(window.name))
                {
                    if (window.gameObject.activeSelf)
                    {
                        string name = MsgHelper.Action(window.name.Replace(WINDOW_END, string.Empty), "action_close");
                        MsgManager.Broadcast(name, null);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Closes each active window, then removes it from the pool even if it was already hidden.
    /// Iterating from the last child keeps the unvisited lower indices valid if a removal destroys
    /// a child.
    /// </summary>
    public static void RemoveAllWindow(List<string> not_remove)
    {
        if (s_root == null) { return; }

        //重叠打开的window处在队尾 倒数遍历
        var count = s_root.childCount;
        for (int i = count - 1; i >= 0; --i)
        {
            Transform window = s_root.GetChild(i);
            if (window.name.EndsWith(WINDOW_END))
            {
                if (!not_remove.Contains(window.name) && !IsWhiteListWindow(window.name))
                {
                    if (window.gameObject.activeSelf)
                    {
                        string name = MsgHelper.Action(window.name.Replace(WINDOW_END, string.Empty), "action_close");
                        MsgManager.Broadcast(name, null);
                    }

                    RemoveWindow(window.name);
                }
            }
        }
    }

    /// <summary>
    /// Returns whether the first direct child named exactly plugin + WINDOW_END is active. It
    /// returns false when no such child exists or the root is missing.
    /// </summary>
    public static bool GetAtive(string plugin)
    {
        if (s_root == null) { return false; }

        if (!m_plugin_to_win_name.ContainsKey(plugin))
        {
            m_plugin_to_win_name.Add(plugin, plugin + WINDOW_END);
        }

        var winname = m_plugin_to_win_name[plugin];
        var count = s_root.childCount;
        Transform window = null;
        for (int i = 0; i < count; ++i)
        {
            window = s_root.GetChild(i);
            if (window.name == winname)
            {
                return window.gameObject.activeSelf;
            }
        }
        return false;
    }
    /// <summary>
    /// Prefix match only, without the suffix check, so the first child whose name starts with
    /// "IapPromote" decides the result.
    /// </summary>
    public static bool GetIapPromoteActive()
    {
        var count = s_root.childCount;
        Transform window = null;
        for (int i = 0; i < count; ++i)
        {
            window = s_root.GetChild(i);
            if (window.name.StartsWith ("IapPromote"))
            {
                return window.gameObject.activeSelf;
            }
        }
        return false;
    }

    /// <summary>
    /// True when every active suffixed window is in the ignore list. Unlike CheckIsAllClose, a
    /// missing root yields false.
    /// </summary>
    public static bool IsOnlyMainSceneOpen()
    {
        if (s_root == null) { return false; }

        if (m_only_main_ignore_window_list == null)
        {
            m_only_main_ignore_window_list = new List<string>();
            m_only_main_ignore_window_list.Add("Effect_uiwindow");
            m_only_main_ignore_window_list.Add("Main_uiwindow");
            m_only_main_ignore_window_list.Add("MainMetro_uiwindow");
            m_only_main_ignore_window_list.Add("Tip_uiwindow");
        }


        var count = s_root.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform window = s_root.GetChild(i);
            if (window.name.EndsWith(WINDOW_END))
            {
                if (!m_only_main_ignore_window_list.Contains(window.name))
                {
                    if (window.gameObject.activeSelf)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Every child whose name starts with only_window_name must be active, and every other active
    /// suffixed window must be ignorable. At least one prefix match must exist. A prefix such as
    /// "Shop" also matches "ShopGift_uiwindow", which then must be active too.
    /// </summary>
    public static bool IsOnlyOpenWithWindow(string only_window_name)
    {
        if (s_root == null) { return false; }

        if (m_only_openwith_ignore_window_list == null)
        {
            m_only_openwith_ignore_window_list = new List<string>();
            m_only_openwith_ignore_window_list.Add("Effect_uiwindow");
            m_only_openwith_ignore_window_list.Add("Main_uiwindow");
            m_only_openwith_ignore_window_list.Add("Tip_uiwindow");
            m_only_openwith_ignore_window_list.Add("MainMetro_uiwindow");
        }

        bool openWithWindow = false;

        var count = s_root.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform window = s_root.GetChild(i);
            if (window.name.StartsWith(only_window_name))
            {
                openWithWindow = true;

                //与打开窗口也不能一起打开
                if (!window.gameObject.activeSelf)
                {
                    return false;
                }
            }
            else if (window.name.EndsWith(WINDOW_END))
            {
                if (!m_only_openwith_ignore_window_list.Contains(window.name))
                {
                    if (window.gameObject.activeSelf)
                    {
                        return false;
                    }
                }
            }
        }

        return openWithWindow;
    }

    /// <summary>
    /// Same scan as IsOnlyMainSceneOpen, but with a longer list of windows that do not block the
    /// tween.
    /// </summary>
    public static bool IsCanActionTweenPlay()
    {
        if (s_root == null) { return false; }

        if (m_can_action_ignore_list == null)
        {
            m_can_action_ignore_list = new List<string>();
            m_can_action_ignore_list.Add("Effect_uiwindow");
            m_can_action_ignore_list.Add("Main_uiwindow");
            m_can_action_ignore_list.Add("MainMetro_uiwindow");
            m_can_action_ignore_list.Add("Tip_uiwindow");
            m_can_action_ignore_list.Add("Mask_uiwindow");
            m_can_action_ignore_list.Add("QuestGuide_uiwindow");
            m_can_action_ignore_list.Add("NewHandGuide_uiwindow");
            m_can_action_ignore_list.Add("WorldmapTile_uiwindow");
            m_can_action_ignore_list.Add("MapNestTile_uiwindow");
            m_can_action_ignore_list.Add("MapMonster_uiwindow");
            m_can_action_ignore_list.Add("TaskEncourage_uiwindow");
        }


        var count = s_root.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform window = s_root.GetChild(i);
            if (window.name.EndsWith(WINDOW_END))
            {
                if (!m_can_action_ignore_list.Contains(window.name))
                {
                    if (window.gameObject.activeSelf)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Checks every direct child, suffixed or not, and returns false for the first active one
    /// UiUtil.IsFullScreenWindow accepts.
    /// </summary>
    public static bool IsNoFullWindowBeyondMain()
    {
        if (s_root == null) { return false; }

        var count = s_root.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform window = s_root.GetChild(i);
            if (window.gameObject.activeSelf)
            {
                if (UiUtil.IsFullScreenWindow(window))
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Same as IsNoFullWindowBeyondMain, but Iap_uiwindow is skipped even when it is active.
    /// </summary>
    public static bool IsNoFullWindowBeyondIap()
    {
        if (s_root == null) { return false; }

        var count = s_root.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform window = s_root.GetChild(i);
            if (window.name == "Iap_uiwindow")
                continue;

            if (window.gameObject.activeSelf)
            {
                if (UiUtil.IsFullScreenWindow(window))
                {
                    return false;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Walks up from trans to the first ancestor, or trans itself, whose name ends with WINDOW_END,
    /// and returns that name without the suffix. For example, a button under "Shop_uiwindow" yields
    /// "Shop". With no such ancestor the result is an empty string.
    /// </summary>
    public static string GetWindowName(Transform trans)
    {
        string name = trans.name;
        while (!name.EndsWith(WINDOW_END))
        {
            trans = trans.parent;
            if (trans == null)
                break;
            name = trans.name;
        }
        if (trans != null && name.EndsWith(WINDOW_END))
        {
            return name.Replace(WINDOW_END, string.Empty);
        }
        return string.Empty;
    }

    /// <summary>
    /// True when any active suffixed window's name starts with "Forge".
    /// </summary>
    public static bool IsForgeTypeWindowOpen()
    {
        if (s_root == null) { return false; }

        var count = s_root.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform window = s_root.GetChild(i);
            if (window.name.EndsWith(WINDOW_END))
            {
                if (window.name.StartsWith("Forge"))
                {
                    if (window.gameObject.activeSelf)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 获取所有window节点
    /// </summary>
    public static List<Transform> GetAllWindow()
    {
        // Direct children only, in sibling order. The result is an empty list when the root is
        // missing.
        List<Transform> result = new List<Transform>();
        if (s_root == null) { return result; }

        var count = s_root.childCount;
        for (int i = 0; i < count; ++i)
        {
            Transform window = s_root.GetChild(i);
            if (window.name.EndsWith(WINDOW_END))
            {
                result.Add(window);
            }
        }
        return result;
    }
}
