/*
 * Wraps a single TinyJSON Node so callers can parse JSON text or binary data into it, read it back
 * as typed values, build objects and arrays field by field, and print it again as compact or
 * indented text. Parsing goes through one static parser and printing through two static printers;
 * all instances share these, and each is used only inside its own lock. Object keys are cached in
 * a lazily built list that the mutating methods (field adds, merges, Clear and the incremental
 * binary Merge) rebuild through SetKeys. Most readers and writers dereference the wrapped node
 * directly and rely on the constructors having set it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using TinyJSON;

/// <summary>
/// Really simple JSON Class.
/// it parses a JSON string into an object, constructs a JSON
 /// string from an object, or searches a JSONObject for the presence
 /// of object members.
 /// It is intentionally limited in scope to accomplish a subset of
 /// what a more complicated JSON library would do.
 /// </summary>
public class JSONObject
{
    /// <summary>
    /// Every member works on this node; it is public, so code that replaces or edits it directly
    /// bypasses the key cache refresh.
    /// </summary>
    public Node m_tiny_node;
    /// <summary>
    /// Shared by all instances, so calls on it are serialized through m_printer_lock in print.
    /// </summary>
    private static Printer m_printer = new Printer();
    private static Printer m_pretty_printer = new Printer(true);
    /// <summary>
    /// One parser for the whole process; every Load, LoadBinary and Merge call holds m_parser_lock
    /// while using it.
    /// </summary>
    private static TinyJSON.Parser m_parser = new Parser();
    
    private static System.Object m_printer_lock = new System.Object();
    private static System.Object m_pretty_printer_lock = new System.Object();
    private static System.Object m_parser_lock = new System.Object();

    public Type type
    {
        get
        {
            // A missing node is reported as NULL, which lets IsValid and IsObject treat it like a
            // JSON null.
            if (m_tiny_node == null) return Type.NULL;
            return TinyType2JsonType(m_tiny_node.GetKind());
        }
    }

    public static bool IsValid(JSONObject json)
    {
        if (json == null || json.type == Type.NULL)
        {
            return false;
        }

        return true;
    }

    public static bool IsObject(JSONObject json)
    {
        if (json == null || json.type != Type.OBJECT)
        {
            return false;
        }

        return true;
    }

    public string str
    {
        get
        {
            // The str, n, n1, l and b getters rely on Node's explicit conversion operators; what a
            // mismatched kind yields is decided there.
            return (string)(m_tiny_node);
        }
    }

    public double n
    {
        get
        {
            return (double)(m_tiny_node);
        }
    }

    public int n1
    {
        get
        {
            return (int)(m_tiny_node);
        }
    }

    public long l
    {
        get
        {
            return (long)m_tiny_node;
        }
    }

    public bool b
    {
        get
        {
            return (bool)(m_tiny_node);
        }
    }

    public int list_count
    {
        // This returns the same node Count as keys_count, so it gives the element count for arrays
        // and the key count for tables.
        get { return m_tiny_node.Count; }
    }

    public JSONObject list_at(int index)
    {
        return GetListAt(index);
    }

    /// <summary>
    /// Adds LegalAdd as a forwarder to the base Add, and Count reads the base class's size field.
    /// </summary>
    public class JsonBetterList<T> : BetterList<T>
    {
        public JsonBetterList()
            : base() { }

        public void LegalAdd(T item)
        {
            base.Add(item);
        }

        public int Count
        {
            get { return size; }
        }
    }

    private JsonBetterList<string> m_keys;
    /// <summary>
    /// Built on first read and then reused; only the methods that call SetKeys refresh it, so it
    /// can lag behind edits made straight to m_tiny_node.
    /// </summary>
    public JsonBetterList<string> keys
    {
        get
        {
            if (m_keys == null)
            {
                SetKeys();
            }

            return m_keys;
        }
    }

    public int keys_count
    {
        get { return m_tiny_node.Count; }
    }

    /// <summary>
    /// Walks the table's enumeration until the position matches, so the cost grows with the index;
    /// a non-table node or an index past the end gives the empty string.
    /// </summary>
    public string keys_at(int index)
    {
        string key = string.Empty;
        if (m_tiny_node.GetKind() == Node.Kind.TABLE)
        {
            int tmp_index = 0;
            foreach (KeyValuePair<string, Node> kvp in ((Dictionary<string, Node>)m_tiny_node))
            {
                // The postfix increment compares before counting: for keys a, b, c and index 1,
                // the first pass compares 0 and the second compares 1, returning b.
                if (tmp_index++ == index)
                {
                    key = kvp.Key;
                    break;
                }
            }
        }
        return key;
    }

    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    /// <summary>
    /// STRING starts empty, NUMBER starts at 0 and BOOL starts true; an enum value outside the
    /// listed cases leaves the node unset.
    /// </summary>
    public JSONObject(Type t)
    {
        switch (t)
        {
            case Type.NULL:
                {
                    m_tiny_node = Node.NewNull();
                }
                break;
            case Type.STRING:
                {
                    m_tiny_node = Node.NewString(String.Empty);
                }
                break;
            case Type.NUMBER:
                {
                    m_tiny_node = Node.NewNumber(0);
                }
                break;
            case Type.OBJECT:
                {
                    m_tiny_node = Node.NewTable();
                }
                break;
            case Type.ARRAY:
                {
                    m_tiny_node = Node.NewArray();
                }
                break;
            case Type.BOOL:
                {
                    m_tiny_node = Node.NewBool(true);
                }
                break;
        }
    }

    public JSONObject(bool b)
    {
        m_tiny_node = Node.NewBool(b);
    }

    public JSONObject(double f)
    {
       m_tiny_node = Node.NewNumber(f);
    }

    public JSONObject(System.Int32 i)
    {
        m_tiny_node = Node.NewInt(i);
    }

    public JSONObject(System.Int64 i)
    {
        m_tiny_node = Node.NewLong(i);
    }

    public JSONObject(Dictionary<string, string> dic)
    {
        m_tiny_node = Node.NewTable();
        foreach (KeyValuePair<string, string> kvp in dic)
        {
            m_tiny_node[kvp.Key] = kvp.Value;
        }
    }

    public JSONObject()
    {
        m_tiny_node = Node.NewNull();
    }

    /// <summary>
    /// Null or empty input gives a null node, is_bin chooses LoadBinary over Load, and any parse
    /// exception is swallowed and also leaves a null node.
    /// </summary>
    public JSONObject(byte[] json, bool is_bin=false)
    {
        if (json == null || json.Length == 0)
        {
            m_tiny_node = Node.NewNull();
            return;
        }
        try
        {
            if (is_bin)
            {
                lock (m_parser_lock)
                {
                    m_tiny_node = m_parser.LoadBinary(json);
                }
            }
            else
            {
                lock (m_parser_lock)
                {
                    m_tiny_node = m_parser.Load(json);
                }
                
            }
        }
        catch
        {
            m_tiny_node = Node.NewNull();
        }
    }

    /// <summary>
    /// Text made only of whitespace is kept as a string node holding the original text rather than
    /// being parsed.
    /// </summary>
    public JSONObject(string str)
    {
        if (str == null)
        {
            m_tiny_node = Node.NewNull();
            return;
        }

        if (str.Trim() == string.Empty)
        {
            m_tiny_node = Node.NewString(str);
            return;
        }

        try
        {
            lock (m_parser_lock)
            {
                m_tiny_node = m_parser.Load(str);
            }
            // When the parser returns no node, the raw text becomes a string value instead.
            if (m_tiny_node == null)
            {
                m_tiny_node = Node.NewString(str);
            }
            
        }
        catch
        {
            {
                try
                {
                    m_tiny_node = Node.NewString(str);
                    UnityEngine.Debug.LogError("JSON FORMAT ERROR2!");
                }
                catch
                {
                    UnityEngine.Debug.LogError("JSON FORMAT ERROR3!");
                }
            }
        }
    }

    /// <summary>
    /// The given node is stored as-is, not cloned, and a null node is replaced by a JSON null.
    /// </summary>
    public JSONObject(Node data)
    {
        if (data == null)
        {
            m_tiny_node = Node.NewNull();
            return;
        }
        m_tiny_node = data;
    }

    /// <summary>
    /// Unlike the string constructor, this never parses, so text such as 42 or true stays a string
    /// value.
    /// </summary>
    public static JSONObject StringJson(string str)
    {
        if (str == null)
        {
            return new JSONObject();
        }
        JSONObject obj = new JSONObject();
        obj.m_tiny_node = Node.NewString(str);
        return obj;
    }

    /// <summary>
    /// Any exception raised while indexing is turned into a null result.
    /// </summary>
    public JSONObject this[int index]
    {
        get
        {
            try
            {
                return GetListAt(index);
            }
            catch
            {
                return null;
            }
        }
    }

    public JSONObject GetIndex(int index)
    {
        return this[index];
    }

    public JSONObject this[string index]
    {
        get
        {
            JSONObject ret_val = null;
            // A key whose value has kind NULL and a key that is absent both return null, as does
            // every non-table node.
            if (m_tiny_node.GetKind() == Node.Kind.TABLE && m_tiny_node[index].GetKind() != Node.Kind.NULL)
            {
                ret_val = new JSONObject(m_tiny_node[index]);
            }
            return ret_val;
        }
    }

    /// <summary>
    /// Print the contents of the JSONObject.
    /// </summary>
    /// <returns>The contents of the JSONObject as JSON string.</returns>
    public override string ToString()
    {
        return print(false);
    }

    /// <summary>
    /// Print the contents of the JSONObject with formatting.
    /// </summary>
    /// <returns>The contents of the JSONObject as JSON string.</returns>
    public string ToString(bool pretty)
    {
        return print(pretty);
    }

    /// <summary>
    /// An unset node prints as the empty string; pretty selects the indenting printer, each under
    /// its own lock.
    /// </summary>
    public string print(bool pretty = false)
    {
        if (m_tiny_node != null)
        {
            if (pretty)
            {
                lock (m_pretty_printer_lock)
                {
                    return m_pretty_printer.String(m_tiny_node);
                }
            }
            else
            {
                lock (m_printer_lock)
                {
                    return m_printer.String(m_tiny_node);
                }
            }  
        }
        return string.Empty;
    }

    /// <summary>
    /// The unnamed AddField overloads append to an array through Add.
    /// </summary>
    public void AddField(bool val)
    {
        Add(new JSONObject(val));
    }

    public void AddField(double val)
    {
        Add(new JSONObject(val));
    }

    public void AddField(int val)
    {
        Add(new JSONObject(val));
    }

    /// <summary>
    /// The text goes through the parsing constructor, so a value that is valid JSON is stored as
    /// what it parses to; use StringJson to force a string.
    /// </summary>
    public void AddField(string val)
    {
        Add(new JSONObject(val));
    }

    public void AddField(JSONObject val)
    {
        Add(val);
    }

    /// <summary>
    /// Writing at index Count appends after the last element; a non-array target or a null argument
    /// only logs an error and leaves the node unchanged.
    /// </summary>
    public void Add(JSONObject obj)
    {
        if (obj != null)
        {
            if (this.type == Type.ARRAY)
            {
                m_tiny_node[m_tiny_node.Count] = obj.m_tiny_node;
            }
            else
            {
                UnityEngine.Debug.LogError("tried to add an object to a non-array JSONObject1.");
            }
        }
        else
        {
            UnityEngine.Debug.LogError("ERROR! OBJ IS NULL,DO NOT TRY TO ADD A NULL VALUE.");
        }
    }

    public void AddField(string name, bool val)
    {
        AddField(name, new JSONObject(val));
    }

    public void AddField(string name, double val)
    {
        AddField(name, new JSONObject(val));
    }

    public void AddField(string name, int val)
    {
        AddField(name, new JSONObject(val));
    }

    public void AddField(string name, string val)
    {
        AddField(name, new JSONObject(val));
    }

    /// <summary>
    /// Copies only the keys this table lacks, so existing values win: merging {a:2,b:3} into {a:1}
    /// gives {a:1,b:3}. The keys cache is rebuilt afterwards.
    /// </summary>
    public void AddTotalField(JSONObject obj)
    {
        if (obj != null && m_tiny_node.IsTable())
        {
            for (int i = 0; i < obj.keys_count; ++i)
            {
                if (HasField(obj.keys[i])) continue;
                m_tiny_node[obj.keys[i]] = obj.m_tiny_node[obj.keys[i]];
            }

            SetKeys();
        }
        else
        {
            UnityEngine.Debug.LogError("cur JSONObject can't merge");
        }
    }

    //覆盖merge表格字段的
    public void MergeTotalField(JSONObject obj)
    {
        if (obj != null && m_tiny_node.IsTable())
        {
            // Every key of obj overwrites, so {a:2,b:3} merged into {a:1} gives {a:2,b:3}.
            for (int i = 0; i < obj.keys_count; ++i)
            {
                m_tiny_node[obj.keys[i]] = obj.m_tiny_node[obj.keys[i]];
            }

            SetKeys();
        }
        else
        {
            UnityEngine.Debug.LogError("cur JSONObject can't merge");
        }
    }

    /// <summary>
    /// Only objects accept named fields; an existing name is replaced, and SetKeys rebuilds the
    /// whole key list on each call.
    /// </summary>
    public void AddField(string name, JSONObject obj)
    {
        if (obj != null)
        {
            if (this.type != Type.OBJECT)
            {
                UnityEngine.Debug.LogWarning("tried to add a field to a non-object JSONObject1.");
                return;
            }

            m_tiny_node[name] = obj.m_tiny_node;
            SetKeys();
        }
        else
        {
            UnityEngine.Debug.LogError("ERROR! OBJ IS NULL,DO NOT TRY TO ADD A NULL VALUE.");
        }
    }

    /// <summary>
    /// Writes at the given array position; the keys cache is not touched because arrays contribute
    /// no keys.
    /// </summary>
    public void SetField(int index, JSONObject obj)
    {
        if (obj != null)
        {
            if (this.type != Type.ARRAY)
            {
                UnityEngine.Debug.LogWarning("tried to add a field to a non-ARRAY JSONObject1.");
                return;
            }

            m_tiny_node[index] = obj.m_tiny_node;
        }
        else
        {
            UnityEngine.Debug.LogError("ERROR! OBJ IS NULL,DO NOT TRY TO ADD A NULL VALUE.");
        }
    }

    /// <summary>
    /// Same behaviour as AddField, including replacement of an existing name.
    /// </summary>
    public void SetField(string name, JSONObject obj)
    {
        AddField(name, obj);
    }

    public JSONObject GetField(string name)
    {
        return this[name];
    }

    /// <summary>
    /// Returns false for an unset node, a non-object node or a null name before touching the
    /// dictionary.
    /// </summary>
    public bool HasField(string name)
    {
        if (m_tiny_node == null) return false;

        return type == Type.OBJECT && name != null && ((Dictionary<string, Node>)m_tiny_node).ContainsKey(name);
    }

    /// <summary>
    /// After the node is emptied, SetKeys clears the cached key list too.
    /// </summary>
    public void Clear()
    {
        m_tiny_node.Clear();
        SetKeys();
    }

    /// <summary>
    /// The new wrapper holds the same Node reference through the Node constructor, which stores its
    /// argument without cloning.
    /// </summary>
    public JSONObject Copy()
    {
        if (m_tiny_node == null) return null;
        return new JSONObject((m_tiny_node));
    }

    /// <summary>
    /// Arrays are indexed directly; tables are indexed by enumeration order, so index 2 on keys x,
    /// y, z yields the value of z. Other kinds give null.
    /// </summary>
    private JSONObject GetListAt(int index)
    {
        JSONObject obj = null;
        if (m_tiny_node.GetKind() == Node.Kind.ARRAY)
        {
            obj = new JSONObject(m_tiny_node[index]);
        }

        if (m_tiny_node.GetKind() == Node.Kind.TABLE)
        {
            int tmp_index = 0;
            foreach (KeyValuePair<string, Node> kvp in ((Dictionary<string, Node>)m_tiny_node))
            {
                if (tmp_index == index)
                {
                    obj = new JSONObject(kvp.Value);
                    break;
                }
                tmp_index++;
            }
        }

        return obj;
    }

    /// <summary>
    /// Reuses the existing list by clearing it; for non-table nodes the list ends up empty.
    /// </summary>
    private void SetKeys()
    {
        if (m_keys == null)
        {
            m_keys = new JsonBetterList<string>();
        }
        else
        {
            m_keys.Clear();
        }
        if (m_tiny_node.GetKind() == Node.Kind.TABLE)
        {
            foreach (KeyValuePair<string, Node> kvp in ((Dictionary<string, Node>)m_tiny_node))
            {
                m_keys.Add(kvp.Key);
            }
        }
    }

    /// <summary>
    /// All four numeric kinds collapse to NUMBER, and any kind not listed keeps the NULL default.
    /// </summary>
    private Type TinyType2JsonType(Node.Kind type)
    {
        Type ret_val = Type.NULL;
        switch (type)
        {
            case Node.Kind.NULL:
                {
                    ret_val = Type.NULL;
                }
                break;
            case Node.Kind.ARRAY:
                {
                    ret_val = Type.ARRAY;
                }
                break;
            case Node.Kind.BOOLEAN:
                {
                    ret_val = Type.BOOL;
                }
                break;
            case Node.Kind.UINT:
            case Node.Kind.INT:
            case Node.Kind.DOUBLE:
            case Node.Kind.LONG:
            {
                ret_val = Type.NUMBER;
            }break;
            case Node.Kind.TABLE:
            {
                ret_val = Type.OBJECT;
            }
            break;
            case Node.Kind.STRING:
            {
                ret_val = Type.STRING;
            }
            break;
        }
        return ret_val;
    }
    /// <summary>
    /// The current node is passed to LoadBinary and the result replaces it; keys are refreshed only
    /// when the result is a table.
    /// </summary>
    public bool Merge(byte[] incre_data)
    {
        if (incre_data == null || incre_data.Length == 0)
        {
            return false;
        }
        try
        {

            lock (m_parser_lock)
            {
                m_tiny_node = m_parser.LoadBinary(incre_data, m_tiny_node);
            }
            if (this.m_tiny_node.GetKind() == Node.Kind.TABLE)
            {
                SetKeys();
            }

        }
        catch
        {
            {
                UnityEngine.Debug.LogError("JSON FORMAT ERROR2!");
                return false;
            }
        }
        return true;
    }



    public bool IsAny()
    {
        return m_tiny_node.IsAny();
    }

    public bool IsNull()
    {
        return m_tiny_node.IsNull();
    }

    public bool IsBool()
    {
        return m_tiny_node.IsBool();
    }

    /// <summary>
    /// Requires a long-kind node whose value, read through l, fits the int range; for example
    /// 3000000000 fails because it exceeds int.MaxValue.
    /// </summary>
    public bool IsInt()
    {
        return m_tiny_node.IsLong() && l >= int.MinValue && l <= int.MaxValue;
    }

    public virtual bool IsLong()
    {
        return m_tiny_node.IsLong();
    }

    public bool IsULong()
    {
        // A long-kind node counts as unsigned only when its value is zero or above.
        return m_tiny_node.IsLong() && l >= 0;
    }

    public bool IsUInt()
    {
        return m_tiny_node.IsUInt();
    }

    public bool IsNumber()
    {
        return m_tiny_node.IsNumber();
    }

    public virtual bool IsString()
    {
        return m_tiny_node.IsString();
    }

    public bool IsArray()
    {
        return m_tiny_node.IsArray();
    }

    public bool IsTable()
    {
        return m_tiny_node.IsTable();
    }

    // Explicit conversions
    public bool AsBool()
    {
        return (bool)(m_tiny_node);
    }

    public int AsInt()
    {
        return (int)(m_tiny_node);
    }

    public Int64 AsLong()
    {
        return (Int64)m_tiny_node;
    }

    public UInt64 AsULong()
    {
        return (UInt64)m_tiny_node;
    }

    public UInt32 AsUInt()
    {
        return (UInt32)m_tiny_node;
    }

    public float AsFloat()
    {
        // The value is read as a double and then narrowed to float, so large or very precise
        // numbers can lose digits.
        return (float)(double)m_tiny_node;
    }

    public double AsDouble()
    {
        return (double)m_tiny_node;
    }

    public string AsString()
    {
        string ret_val = (string)m_tiny_node;
        return ret_val;
    }

    public List<Node> AsArray()
    {
        // AsArray and AsTable hand back the node's own collection views through Node's
        // conversions.
        return (List<Node>)m_tiny_node;
    }

    public Dictionary<string, Node> AsTable()
    {
        return (Dictionary<string, Node>)m_tiny_node;
    }
}
