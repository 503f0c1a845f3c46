// Stand-in for TinyJSON.Parser: reads JSON text (string or UTF-8 bytes) and the stand-in's own binary form
// into Node trees. Malformed input throws FormatException (or EndOfStreamException for cut-off binary).
// Integers become INT when they fit int, else UINT when they fit uint, else LONG, else DOUBLE.
//
// Binary form (this stand-in's own, little-endian), one value =
//   tag byte = (byte)Node.Kind: 0 NULL, 1 ARRAY, 2 BOOLEAN, 3 UINT, 4 INT, 5 DOUBLE, 6 LONG, 7 TABLE, 8 STRING
//   then: NULL nothing; BOOLEAN 1 byte (0/1); UINT uint32; INT int32; DOUBLE IEEE 754 64-bit; LONG int64;
//   STRING int32 byte length + UTF-8 bytes; ARRAY int32 count + that many values;
//   TABLE int32 count + that many (key: int32 byte length + UTF-8 bytes, then value).
// The whole input is one value; trailing bytes are an error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace TinyJSON
{
    public class Parser
    {
        private string m_text;
        private int m_pos;

        public Node Load(byte[] json)
        {
            return Load(Encoding.UTF8.GetString(json));
        }

        public Node Load(string json)
        {
            m_text = json;
            m_pos = 0;
            if (m_text.Length > 0 && m_text[0] == '\uFEFF') m_pos = 1;
            Node node = ReadValue();
            SkipSpace();
            if (m_pos != m_text.Length) throw Error("trailing text");
            m_text = null;
            return node;
        }

        public Node LoadBinary(byte[] data)
        {
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
            {
                Node node = ReadBinary(reader);
                if (reader.BaseStream.Position != data.Length) throw new FormatException("trailing bytes in binary json");
                return node;
            }
        }

        /// <summary>
        /// Decodes data; when it and base_node are both tables, its keys are written into base_node
        /// (overwriting or adding) and base_node is returned, otherwise the decoded value is.
        /// </summary>
        public Node LoadBinary(byte[] data, Node base_node)
        {
            Node node = LoadBinary(data);
            if (base_node == null || !base_node.IsTable() || !node.IsTable()) return node;
            foreach (KeyValuePair<string, Node> kvp in node.m_table)
            {
                base_node[kvp.Key] = kvp.Value;
            }
            return base_node;
        }

        private static Node ReadBinary(BinaryReader reader)
        {
            Node.Kind kind = (Node.Kind)reader.ReadByte();
            switch (kind)
            {
                case Node.Kind.NULL: return Node.NewNull();
                case Node.Kind.BOOLEAN: return Node.NewBool(reader.ReadByte() != 0);
                case Node.Kind.UINT: return Node.NewUInt(reader.ReadUInt32());
                case Node.Kind.INT: return Node.NewInt(reader.ReadInt32());
                case Node.Kind.DOUBLE: return Node.NewNumber(reader.ReadDouble());
                case Node.Kind.LONG: return Node.NewLong(reader.ReadInt64());
                case Node.Kind.STRING: return Node.NewString(ReadBinaryString(reader));
                case Node.Kind.ARRAY:
                    {
                        Node array = Node.NewArray();
                        for (int i = 0, count = ReadCount(reader); i < count; ++i) array.m_array.Add(ReadBinary(reader));
                        return array;
                    }
                case Node.Kind.TABLE:
                    {
                        Node table = Node.NewTable();
                        for (int i = 0, count = ReadCount(reader); i < count; ++i)
                        {
                            string key = ReadBinaryString(reader);
                            table.m_table[key] = ReadBinary(reader);
                        }
                        return table;
                    }
            }
            throw new FormatException("bad binary json tag " + (int)kind);
        }

        private static int ReadCount(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            if (count < 0 || count > reader.BaseStream.Length - reader.BaseStream.Position) throw new FormatException("bad binary json count");
            return count;
        }

        private static string ReadBinaryString(BinaryReader reader)
        {
            int length = ReadCount(reader);
            return Encoding.UTF8.GetString(reader.ReadBytes(length));
        }

        private FormatException Error(string what)
        {
            return new FormatException("JSON " + what + " at " + m_pos);
        }

        private void SkipSpace()
        {
            while (m_pos < m_text.Length && (m_text[m_pos] == ' ' || m_text[m_pos] == '\t' || m_text[m_pos] == '\n' || m_text[m_pos] == '\r')) ++m_pos;
        }

        private char Next()
        {
            SkipSpace();
            if (m_pos >= m_text.Length) throw Error("unexpected end");
            return m_text[m_pos];
        }

        private void Expect(string word)
        {
            if (string.CompareOrdinal(m_text, m_pos, word, 0, word.Length) != 0) throw Error("unexpected token");
            m_pos += word.Length;
        }

        private Node ReadValue()
        {
            char c = Next();
            switch (c)
            {
                case '{':
                    {
                        ++m_pos;
                        Node table = Node.NewTable();
                        if (Next() == '}') { ++m_pos; return table; }
                        while (true)
                        {
                            if (Next() != '"') throw Error("expected key");
                            string key = ReadString();
                            if (Next() != ':') throw Error("expected ':'");
                            ++m_pos;
                            table.m_table[key] = ReadValue();
                            c = Next();
                            ++m_pos;
                            if (c == '}') return table;
                            if (c != ',') throw Error("expected ',' or '}'");
                        }
                    }
                case '[':
                    {
                        ++m_pos;
                        Node array = Node.NewArray();
                        if (Next() == ']') { ++m_pos; return array; }
                        while (true)
                        {
                            array.m_array.Add(ReadValue());
                            c = Next();
                            ++m_pos;
                            if (c == ']') return array;
                            if (c != ',') throw Error("expected ',' or ']'");
                        }
                    }
                case '"': return Node.NewString(ReadString());
                case 't': Expect("true"); return Node.NewBool(true);
                case 'f': Expect("false"); return Node.NewBool(false);
                case 'n': Expect("null"); return Node.NewNull();
            }
            if (c == '-' || (c >= '0' && c <= '9')) return ReadNumber();
            throw Error("unexpected character '" + c + "'");
        }

        private string ReadString()
        {
            ++m_pos;
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                if (m_pos >= m_text.Length) throw Error("unterminated string");
                char c = m_text[m_pos++];
                if (c == '"') return sb.ToString();
                if (c < ' ') throw Error("control character in string");
                if (c != '\\') { sb.Append(c); continue; }
                if (m_pos >= m_text.Length) throw Error("unterminated string");
                c = m_text[m_pos++];
                switch (c)
                {
                    case '"': case '\\': case '/': sb.Append(c); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        {
                            int code;
                            if (m_pos + 4 > m_text.Length || !int.TryParse(m_text.Substring(m_pos, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code)) throw Error("bad \\u escape");
                            sb.Append((char)code);
                            m_pos += 4;
                        }
                        break;
                    default: throw Error("bad escape");
                }
            }
        }

        private Node ReadNumber()
        {
            int start = m_pos;
            bool is_integer = true;
            if (m_text[m_pos] == '-') ++m_pos;
            int digits = SkipDigits();
            if (digits == 0 || (digits > 1 && m_text[m_pos - digits] == '0')) throw Error("bad number");
            if (m_pos < m_text.Length && m_text[m_pos] == '.')
            {
                ++m_pos;
                is_integer = false;
                if (SkipDigits() == 0) throw Error("bad number");
            }
            if (m_pos < m_text.Length && (m_text[m_pos] == 'e' || m_text[m_pos] == 'E'))
            {
                ++m_pos;
                is_integer = false;
                if (m_pos < m_text.Length && (m_text[m_pos] == '+' || m_text[m_pos] == '-')) ++m_pos;
                if (SkipDigits() == 0) throw Error("bad number");
            }
            string text = m_text.Substring(start, m_pos - start);
            long value;
            if (is_integer && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value))
            {
                if (value >= int.MinValue && value <= int.MaxValue) return Node.NewInt((int)value);
                if (value >= 0 && value <= uint.MaxValue) return Node.NewUInt((uint)value);
                return Node.NewLong(value);
            }
            return Node.NewNumber(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        private int SkipDigits()
        {
            int start = m_pos;
            while (m_pos < m_text.Length && m_text[m_pos] >= '0' && m_text[m_pos] <= '9') ++m_pos;
            return m_pos - start;
        }
    }
}
