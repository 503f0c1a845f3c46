/*
 * Exercises JSONObject: parsing and printing text with escapes and large numbers, fields printed
 * in insertion order, loading a binary table and merging it onto parsed text, the integer type
 * checks, field-copying merges that keep nulls, and what malformed input yields. Table builds the
 * binary input for both the binary-load and fault tests.
 */
using System.IO;
using System.Text;
using Xunit;

namespace Game.Tests
{
    public class JsonTests
    {
        const string TEXT = "{\"name\":\"a\\\"b\\\\c\\n\\u00e9\",\"n\":[1,-2,3.5,4294967295,9999999999],\"t\":{\"ok\":true,\"no\":null},\"e\":[]}";

        // Tiny writer for the TinyJSON stand-in's binary form (see stubs/TinyJSON/Parser.cs).
        static void Str(BinaryWriter w, string s) { byte[] b = Encoding.UTF8.GetBytes(s); w.Write(b.Length); w.Write(b); }
        /// <summary>
        /// Writes byte 7 and the pair count, then for each pair a length-prefixed UTF-8 key
        /// followed by either tag 4 and an int32, or tag 8 and a length-prefixed string. Any value
        /// that is not an int is cast to string.
        /// </summary>
        static byte[] Table(params object[] kv)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write((byte)7); w.Write(kv.Length / 2);
            for (int i = 0; i < kv.Length; i += 2)
            {
                Str(w, (string)kv[i]);
                if (kv[i + 1] is int) { w.Write((byte)4); w.Write((int)kv[i + 1]); }
                else { w.Write((byte)8); Str(w, (string)kv[i + 1]); }
            }
            return ms.ToArray();
        }

        [Fact]
        public void TextParsesAndPrintsRoundTrip()
        {
            JSONObject json = new JSONObject(TEXT);
            Assert.Equal("a\"b\\c\né", json["name"].str);
            Assert.Equal(-2, json["n"][1].AsInt());
            Assert.Equal(3.5, json["n"][2].n);
            Assert.Equal(4294967295u, json["n"][3].AsUInt());
            Assert.Equal(9999999999L, json["n"][4].l);
            Assert.True(json["t"]["ok"].b);
            string text = json.ToString();
            Assert.Equal(TEXT.Replace("\\u00e9", "é"), text);
            // The pretty-printed form parses back to the same compact text.
            Assert.Equal(text, new JSONObject(json.ToString(true)).ToString());
        }

        [Fact]
        public void BuiltObjectPrintsInInsertionOrder()
        {
            JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
            json.AddField("z", 1);
            json.AddField("s", JSONObject.StringJson("x\ty"));
            JSONObject arr = new JSONObject(JSONObject.Type.ARRAY);
            arr.Add(new JSONObject(true));
            arr.Add(new JSONObject(2.5));
            json.AddField("a", arr);
            Assert.Equal("{\"z\":1,\"s\":\"x\\ty\",\"a\":[true,2.5]}", json.ToString());
        }

        [Fact]
        public void BinaryLoadsAndMergesOntoTable()
        {
            JSONObject bin = new JSONObject(Table("a", 9, "s", "hi"), true);
            Assert.Equal(9, bin["a"].AsInt());
            Assert.Equal("hi", bin["s"].str);

            JSONObject json = new JSONObject("{\"a\":1,\"k\":[true]}");
            // Merge overwrites the existing a, keeps k untouched and appends the new key n at the
            // end of keys.
            Assert.True(json.Merge(Table("a", 2, "n", "new")));
            Assert.Equal("{\"a\":2,\"k\":[true],\"n\":\"new\"}", json.ToString());
            Assert.Equal("n", json.keys[2]);
        }

        [Fact]
        public void IntegerChecksFollowTheValue()
        {
            JSONObject json = new JSONObject(TEXT);
            Assert.True(json["n"][1].IsInt());
            // 4294967295 is out of int range and -2 is negative, so each fails one of the checks;
            // 9999999999 passes IsULong.
            Assert.False(json["n"][3].IsInt());
            Assert.False(json["name"].IsInt());
            Assert.True(json["n"][4].IsULong());
            Assert.False(json["n"][1].IsULong());
            Assert.False(json["t"].IsULong());
        }

        [Fact]
        public void MergesCopyNullFields()
        {
            JSONObject from = new JSONObject("{\"a\":2,\"b\":null,\"c\":3}");
            JSONObject json = new JSONObject("{\"a\":1}");
            // AddTotalField keeps a=1, which already exists, and adds b and c, including the null
            // b. MergeTotalField overwrites a, and replaces b=5 with null.
            json.AddTotalField(from);
            Assert.Equal("{\"a\":1,\"b\":null,\"c\":3}", json.ToString());
            json = new JSONObject("{\"a\":1,\"b\":5}");
            json.MergeTotalField(from);
            Assert.Equal("{\"a\":2,\"b\":null,\"c\":3}", json.ToString());
        }

        [Fact]
        public void FaultsGiveNullOrKeepState()
        {
            JSONObject json = new JSONObject("{\"a\":1,\"b\":null}");
            Assert.Null(json["missing"]);
            // A field holding null reads as null through the indexer, just like a missing one;
            // only HasField tells them apart.
            Assert.Null(json["b"]);
            Assert.False(json.HasField("missing"));

            // Text cut short comes back as STRING, and the dangling comma in bytes comes back as
            // NULL.
            Assert.Equal(JSONObject.Type.STRING, new JSONObject("{\"a\":").type);
            Assert.Equal(JSONObject.Type.NULL, new JSONObject(Encoding.UTF8.GetBytes("[1,]")).type);
            byte[] cut = Table("a", 2);
            // Dropping the last byte cuts the final int value; loading gives NULL, and Merge
            // returns false and leaves json as it was.
            System.Array.Resize(ref cut, cut.Length - 1);
            Assert.Equal(JSONObject.Type.NULL, new JSONObject(cut, true).type);
            Assert.False(json.Merge(cut));
            Assert.Equal("{\"a\":1,\"b\":null}", json.ToString());
        }
    }
}
