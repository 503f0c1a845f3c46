// Stand-in for UnityEngine.Resources and UnityEngine.TextAsset: assets read from Assets/Resources/<path>.<ext>
// (relative to the current directory) through the one asset decoder (AssetDecoder.cs) that AssetBundle shares.
// A loaded asset is cached (the same object for the same file) until UnloadAsset or destruction.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine("Assets", "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// The asset at path whose type fits (a prefab gives its root component for a component type); null when none.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string full = Path.Combine(Root, path.Replace('\\', '/'));
            string dir = FindDirectory(Path.GetDirectoryName(full)), file = Path.GetFileName(full);
            if (dir == null) return null;
            string[] files = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            string[] exact = files.Where(f => Path.GetFileNameWithoutExtension(f) == file).ToArray();
            foreach (string candidate in exact.Length > 0 ? exact : files.Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase)))
            {
                Object found = LoadFile(candidate, systemTypeInstance ?? typeof(Object));
                if (found != null) return found;
            }
            return null;
        }

        /// The folder, matched without regard to case when the exact name is missing (Unity's paths ignore case).
        static string FindDirectory(string dir)
        {
            if (Directory.Exists(dir)) return dir;
            string parent = Path.GetDirectoryName(dir);
            if (string.IsNullOrEmpty(parent) || (parent = FindDirectory(parent)) == null) return null;
            return Directory.GetDirectories(parent).FirstOrDefault(d => string.Equals(Path.GetFileName(d), Path.GetFileName(dir), StringComparison.OrdinalIgnoreCase));
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        /// Every asset of the type in the folder at path (and its subfolders).
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string dir = FindDirectory(Path.Combine(Root, path ?? ""));
            List<Object> list = new List<Object>();
            if (dir != null)
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    if (f.EndsWith(".meta")) continue;
                    Object o = LoadFile(f, systemTypeInstance ?? typeof(Object));
                    if (o != null) list.Add(o);
                }
            else { Object o = Load(path, systemTypeInstance); if (o != null) list.Add(o); }
            return list.ToArray();
        }

        static Object LoadFile(string file, Type type)
        {
            string key = Path.GetFullPath(file);
            Object asset;
            lock (s_cache)
                if (s_cache.TryGetValue(key, out asset) && asset) return AssetDecoder.Fit(asset, type);
            asset = AssetDecoder.Decode(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), () => File.ReadAllBytes(file), type);
            if (asset == null) return null;
            lock (s_cache) s_cache[key] = asset;
            return AssetDecoder.Fit(asset, type);
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            lock (s_cache)
                foreach (var pair in s_cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).ToList()) s_cache.Remove(pair.Key);
        }
        internal static void ClearCache() { lock (s_cache) s_cache.Clear(); }
        public static AsyncOperation UnloadUnusedAssets() { GC.Collect(); return new AsyncOperation(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }
        public byte[] bytes { get { return m_bytes; } }
        /// UTF-8 text (a byte-order mark is dropped).
        public string text { get { return new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true).ReadToEnd(); } }
        public override string ToString() { return text; }
    }
}
