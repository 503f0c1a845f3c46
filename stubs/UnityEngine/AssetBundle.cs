// Stand-in for UnityEngine.AssetBundle: a zip archive whose entries are assets in the forms Resources reads
// (decoded by the same AssetDecoder). An asset is named by its entry path, or by its file name with or without
// extension. The bundle's name is the archive comment when set, else the file name it was loaded from.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> m_entries = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();
        bool m_unloaded;

        AssetBundle(Stream stream, string file_name)
        {
            using ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Read);
            foreach (ZipArchiveEntry e in zip.Entries)
            {
                if (e.FullName.EndsWith("/")) continue;
                using Stream s = e.Open();
                MemoryStream ms = new MemoryStream();
                s.CopyTo(ms);
                m_entries[e.FullName] = ms.ToArray();
            }
            name = string.IsNullOrEmpty(zip.Comment) ? file_name : zip.Comment;
        }

        /// Null (with an error) when the file is missing or no zip archive.
        public static AssetBundle LoadFromFile(string path)
        {
            try { using FileStream f = File.OpenRead(path); return new AssetBundle(f, Path.GetFileName(path)); }
            catch (Exception e) { Debug.LogError("Unable to open archive file: " + path + " (" + e.Message + ")"); return null; }
        }
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try { return new AssetBundle(new MemoryStream(binary), ""); }
            catch (Exception e) { Debug.LogError("Error while loading AssetBundle from memory: " + e.Message); return null; }
        }

        string Find(string asset)
        {
            if (m_entries.ContainsKey(asset)) return asset;
            return m_entries.Keys.FirstOrDefault(k => string.Equals(Path.GetFileName(k), asset, StringComparison.OrdinalIgnoreCase)
                                                   || string.Equals(Path.GetFileNameWithoutExtension(k), asset, StringComparison.OrdinalIgnoreCase)
                                                   || string.Equals(k, asset, StringComparison.OrdinalIgnoreCase));
        }

        public Object LoadAsset(string asset) { return LoadAsset(asset, typeof(Object)); }
        public T LoadAsset<T>(string asset) where T : Object { return (T)LoadAsset(asset, typeof(T)); }
        public Object LoadAsset(string asset, Type type)
        {
            if (m_unloaded) { Debug.LogError("AssetBundle " + name + " was unloaded"); return null; }
            string key = Find(asset);
            return key == null ? null : AssetDecoder.Fit(Decode(key, type), type);
        }
        Object Decode(string key, Type type)
        {
            if (m_loaded.TryGetValue(key, out Object o) && o) return o;
            o = AssetDecoder.Decode(Path.GetFileNameWithoutExtension(key), Path.GetExtension(key), () => m_entries[key], type);
            if (o != null) m_loaded[key] = o;
            return o;
        }

        /// Releases the bundle; with unloadAllLoadedObjects the assets loaded from it are destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in m_loaded.Values) DestroyImmediate(o);
            m_loaded.Clear();
            m_entries.Clear();
            m_unloaded = true;
        }
    }
}
