// Stand-in for TinyJSON.Node: one JSON value (null, bool, number of four kinds, string, array, table).
// Tables keep insertion order (no key is ever removed). Reading a missing key gives a NULL-kind node.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TinyJSON
{
    public class Node
    {
        public enum Kind { NULL, ARRAY, BOOLEAN, UINT, INT, DOUBLE, LONG, TABLE, STRING }

        internal Kind m_kind;
        internal long m_long;        // BOOLEAN (0/1), UINT, INT, LONG
        internal double m_double;    // DOUBLE
        internal string m_string;
        internal List<Node> m_array;
        internal Dictionary<string, Node> m_table;

        private Node(Kind kind) { m_kind = kind; }

        public static Node NewNull() { return new Node(Kind.NULL); }
        public static Node NewString(string value) { return value == null ? NewNull() : new Node(Kind.STRING) { m_string = value }; }
        public static Node NewNumber(double value) { return new Node(Kind.DOUBLE) { m_double = value }; }
        public static Node NewInt(int value) { return new Node(Kind.INT) { m_long = value }; }
        internal static Node NewUInt(uint value) { return new Node(Kind.UINT) { m_long = value }; }
        public static Node NewLong(long value) { return new Node(Kind.LONG) { m_long = value }; }
        public static Node NewBool(bool value) { return new Node(Kind.BOOLEAN) { m_long = value ? 1 : 0 }; }
        public static Node NewTable() { return new Node(Kind.TABLE) { m_table = new Dictionary<string, Node>() }; }
        public static Node NewArray() { return new Node(Kind.ARRAY) { m_array = new List<Node>() }; }

        public Kind GetKind() { return m_kind; }

        public int Count
        {
            get { return m_kind == Kind.ARRAY ? m_array.Count : m_kind == Kind.TABLE ? m_table.Count : 0; }
        }

        /// <summary>A missing key (or a non-table) reads as a NULL node; setting needs a table.</summary>
        public Node this[string key]
        {
            get
            {
                Node node;
                if (m_kind == Kind.TABLE && key != null && m_table.TryGetValue(key, out node)) return node;
                return NewNull();
            }
            set
            {
                if (m_kind != Kind.TABLE) throw new InvalidOperationException("not a table: " + m_kind);
                m_table[key] = value ?? NewNull();
            }
        }

        /// <summary>Setting at index Count appends.</summary>
        public Node this[int index]
        {
            get
            {
                if (m_kind != Kind.ARRAY) throw new InvalidOperationException("not an array: " + m_kind);
                return m_array[index];
            }
            set
            {
                if (m_kind != Kind.ARRAY) throw new InvalidOperationException("not an array: " + m_kind);
                if (index == m_array.Count) m_array.Add(value ?? NewNull());
                else m_array[index] = value ?? NewNull();
            }
        }

        public void Clear()
        {
            if (m_kind == Kind.ARRAY) m_array.Clear();
            else if (m_kind == Kind.TABLE) m_table.Clear();
        }

        public bool IsAny() { return m_kind != Kind.NULL; }
        public bool IsNull() { return m_kind == Kind.NULL; }
        public bool IsBool() { return m_kind == Kind.BOOLEAN; }
        /// <summary>An integer of any width (INT, UINT, LONG).</summary>
        public bool IsLong() { return m_kind == Kind.INT || m_kind == Kind.UINT || m_kind == Kind.LONG; }
        /// <summary>A non-negative integer that fits 32 bits.</summary>
        public bool IsUInt() { return IsLong() && m_long >= 0 && m_long <= uint.MaxValue; }
        public bool IsNumber() { return IsLong() || m_kind == Kind.DOUBLE; }
        public bool IsString() { return m_kind == Kind.STRING; }
        public bool IsArray() { return m_kind == Kind.ARRAY; }
        public bool IsTable() { return m_kind == Kind.TABLE; }

        private InvalidCastException CastError(string to) { return new InvalidCastException("cannot read " + m_kind + " as " + to); }

        // Numbers convert between widths; a string holding a number is read as that number.
        private double ToDouble()
        {
            if (IsLong() || m_kind == Kind.BOOLEAN) return m_long;
            if (m_kind == Kind.DOUBLE) return m_double;
            if (m_kind == Kind.STRING) return double.Parse(m_string, NumberStyles.Float, CultureInfo.InvariantCulture);
            throw CastError("number");
        }

        private long ToLong()
        {
            if (IsLong() || m_kind == Kind.BOOLEAN) return m_long;
            if (m_kind == Kind.STRING)
            {
                long v;
                if (long.TryParse(m_string, NumberStyles.Integer, CultureInfo.InvariantCulture, out v)) return v;
            }
            return (long)ToDouble();
        }

        public static explicit operator string(Node node)
        {
            if (node == null || node.m_kind == Kind.NULL) return null;
            switch (node.m_kind)
            {
                case Kind.STRING: return node.m_string;
                case Kind.BOOLEAN: return node.m_long != 0 ? "true" : "false";
                case Kind.DOUBLE: return node.m_double.ToString("R", CultureInfo.InvariantCulture);
                case Kind.INT: case Kind.UINT: case Kind.LONG: return node.m_long.ToString(CultureInfo.InvariantCulture);
            }
            throw node.CastError("string");
        }

        public static explicit operator double(Node node) { return node.ToDouble(); }
        public static explicit operator int(Node node) { return (int)node.ToLong(); }
        public static explicit operator uint(Node node) { return (uint)node.ToLong(); }
        public static explicit operator long(Node node) { return node.ToLong(); }
        public static explicit operator ulong(Node node)
        {
            return node.m_kind == Kind.DOUBLE ? (ulong)node.m_double : (ulong)node.ToLong();
        }

        public static explicit operator bool(Node node)
        {
            if (node.m_kind == Kind.BOOLEAN) return node.m_long != 0;
            if (node.IsNumber()) return node.ToDouble() != 0;
            throw node.CastError("bool");
        }

        public static explicit operator List<Node>(Node node)
        {
            if (node.m_kind != Kind.ARRAY) throw node.CastError("array");
            return node.m_array;
        }

        public static explicit operator Dictionary<string, Node>(Node node)
        {
            if (node.m_kind != Kind.TABLE) throw node.CastError("table");
            return node.m_table;
        }

        public static implicit operator Node(string value) { return NewString(value); }
    }
}
