// Stand-in for TinyJSON.Printer: writes a Node tree as JSON text, compact or (new Printer(true)) pretty
// with one tab per level. Table keys come out in insertion order; doubles in round-trip form.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace TinyJSON
{
    public class Printer
    {
        private bool m_pretty;
        private StringBuilder m_sb = new StringBuilder();

        public Printer(bool pretty = false)
        {
            m_pretty = pretty;
        }

        public string String(Node node)
        {
            m_sb.Clear();
            Write(node, 0);
            return m_sb.ToString();
        }

        private void NewLine(int depth)
        {
            if (!m_pretty) return;
            m_sb.Append('\n');
            m_sb.Append('\t', depth);
        }

        private void Write(Node node, int depth)
        {
            switch (node.m_kind)
            {
                case Node.Kind.NULL: m_sb.Append("null"); break;
                case Node.Kind.BOOLEAN: m_sb.Append(node.m_long != 0 ? "true" : "false"); break;
                case Node.Kind.INT: case Node.Kind.UINT: case Node.Kind.LONG: m_sb.Append(node.m_long.ToString(CultureInfo.InvariantCulture)); break;
                case Node.Kind.DOUBLE: m_sb.Append(node.m_double.ToString("R", CultureInfo.InvariantCulture)); break;
                case Node.Kind.STRING: WriteString(node.m_string); break;
                case Node.Kind.ARRAY:
                    {
                        m_sb.Append('[');
                        for (int i = 0; i < node.m_array.Count; ++i)
                        {
                            if (i > 0) m_sb.Append(',');
                            NewLine(depth + 1);
                            Write(node.m_array[i], depth + 1);
                        }
                        if (node.m_array.Count > 0) NewLine(depth);
                        m_sb.Append(']');
                    }
                    break;
                case Node.Kind.TABLE:
                    {
                        m_sb.Append('{');
                        bool first = true;
                        foreach (KeyValuePair<string, Node> kvp in node.m_table)
                        {
                            if (!first) m_sb.Append(',');
                            first = false;
                            NewLine(depth + 1);
                            WriteString(kvp.Key);
                            m_sb.Append(m_pretty ? ": " : ":");
                            Write(kvp.Value, depth + 1);
                        }
                        if (!first) NewLine(depth);
                        m_sb.Append('}');
                    }
                    break;
            }
        }

        private void WriteString(string text)
        {
            m_sb.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': m_sb.Append("\\\""); break;
                    case '\\': m_sb.Append("\\\\"); break;
                    case '\b': m_sb.Append("\\b"); break;
                    case '\f': m_sb.Append("\\f"); break;
                    case '\n': m_sb.Append("\\n"); break;
                    case '\r': m_sb.Append("\\r"); break;
                    case '\t': m_sb.Append("\\t"); break;
                    default:
                        if (c < ' ') m_sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else m_sb.Append(c);
                        break;
                }
            }
            m_sb.Append('"');
        }
    }
}
