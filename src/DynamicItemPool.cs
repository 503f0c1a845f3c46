/// <summary>
/// Pools item transforms under a key made from the name with its bracketed part removed. Each key
/// has one hidden template, the first transform seen for it, and a list of spare instances. GetItem
/// takes the last spare or clones the template, then parents, activates, renames and resets it;
/// AddItem puts items back. Init must run first, since it creates both maps and turns the parent's
/// children into templates.
/// </summary>
public class DynamicItemPool
{
    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UnityEngine.Transform>> item_pool;
    public System.Collections.Generic.Dictionary<string, UnityEngine.Transform> item_template_map;
    private UnityEngine.Transform m_parent;

    public void Init(UnityEngine.Transform parent = null)
    {
        this.item_pool = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<UnityEngine.Transform>>();
        this.item_template_map = new System.Collections.Generic.Dictionary<string, UnityEngine.Transform>();
        this.m_parent = parent;
        if (parent != null)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                // Each child becomes the template for its key. When children share a key, such as
                // "cell[0]" and "cell[1]" both giving "cell", only the first is kept and the rest
                // are left untouched.
                this.AddItemTemplate(parent.GetChild(i));
            }
        }
    }

    /// <summary>
    /// Only the spare lists are emptied; the templates stay, so later GetItem calls clone them.
    /// </summary>
    public void Clear()
    {
        this.item_pool.Clear();
    }

    public void AddItemTemplate(UnityEngine.Transform tran)
    {
        string key = this.RemoveParamList(tran.name);
        if (!this.item_template_map.ContainsKey(key))
        {
            this.item_template_map.Add(key, tran);
            tran.gameObject.SetActive(false);
            // AddItem creates the key's empty spare list. Since tran is now the template, it is
            // only hidden, not added as a spare.
            this.AddItem(tran, false);
        }
    }

    public void AddItem(UnityEngine.Transform tran, bool insert_from_head = false)
    {
        string key = this.RemoveParamList(tran.name);
        if (!this.item_pool.ContainsKey(key))
        {
            System.Collections.Generic.List<UnityEngine.Transform> value = new System.Collections.Generic.List<UnityEngine.Transform>();
            this.item_pool.Add(key, value);
        }
        // With no template for the key, the given transform becomes the template instead of a
        // spare.
        if (!this.item_template_map.ContainsKey(key))
        {
            this.AddItemTemplate(tran);
        }
        else if (tran != this.item_template_map[key])
        {
            // A transform already in the list is not added twice. A returned spare keeps its
            // active state until SetDeactive hides it.
            if (this.item_pool.ContainsKey(key) && !this.item_pool[key].Contains(tran))
            {
                // GetItem takes from the end, so an item put at the head is handed out last.
                // Example: [a, b] with c put at the head gives [c, a, b], and the next GetItem
                // returns b.
                if (insert_from_head)
                {
                    this.item_pool[key].Insert(0, tran);
                }
                else
                {
                    this.item_pool[key].Add(tran);
                }
            }
        }
        else
        {
            tran.gameObject.SetActive(false);
        }
    }

    public UnityEngine.Transform GetItem(string name)
    {
        string key = this.RemoveParamList(name);
        System.Collections.Generic.List<UnityEngine.Transform> list;
        this.item_pool.TryGetValue(key, out list);
        UnityEngine.Transform transform = null;
        if (list != null && list.Count > 0)
        {
            int index = list.Count - 1;
            transform = list[index];
            list.RemoveAt(index);
            this.item_pool[key] = list;
        }
        else if (this.item_template_map.ContainsKey(key))
        {
            transform = UnityEngine.Object.Instantiate<UnityEngine.Transform>(this.item_template_map[key]);
        }
        else
        {
            UnityEngine.Debug.LogError("have no item transform");
            return null;
        }
        if (this.m_parent != null)
        {
            transform.parent = this.m_parent;
            Util.SetLayer(transform.gameObject, this.m_parent.gameObject.layer);
        }
        Util.SetActive(transform, true);
        // The object keeps the full name, brackets included, even though its key drops them.
        transform.name = name;
        transform.localPosition = UnityEngine.Vector3.zero;
        transform.localScale = UnityEngine.Vector3.one;
        return transform;
    }

    public void SetDeactive()
    {
        foreach (string key in this.item_pool.Keys)
        {
            System.Collections.Generic.List<UnityEngine.Transform> list = this.item_pool[key];
            for (int i = 0; i < list.Count; i++)
            {
                list[i].gameObject.SetActive(false);
            }
        }
        foreach (System.Collections.Generic.KeyValuePair<string, UnityEngine.Transform> keyValuePair in this.item_template_map)
        {
            keyValuePair.Value.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Removes everything from the first '[' to the last ']', inclusive. Example: "item[a][b]x"
    /// becomes "itemx". A name without a '[' is kept as it is.
    /// </summary>
    private string RemoveParamList(string name)
    {
        int head = name.IndexOf('[');
        int last = name.LastIndexOf(']');
        // A ']' that comes before the first '[' leaves the name unchanged, as with "a]b[c".
        if (head >= 0 && last > head)
        {
            name = name.Remove(head, last - head + 1);
        }
        return name;
    }
}
