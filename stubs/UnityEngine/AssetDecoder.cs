// Stand-in internals: the one asset decoder behind Resources and AssetBundle. An asset file gives:
//   .txt .json .bytes .xml .lua .csv .html    -> TextAsset (name, text, bytes)
//   .prefab                                   -> GameObject template built from the JSON below (not in the scene)
//   .png .jpg .jpeg .tga .psd                 -> blank Texture2D (PNG/JPEG header size, else 2x2); as Sprite on request
//   .ogg .wav .mp3                            -> blank AudioClip, 1 s long
//   .shader -> Shader; .mat -> Material (blank, with the default shader)
//
// Prefab JSON (one object per GameObject; every key optional):
//   { "name": "root", "active": true, "layer": 5, "tag": "Untagged",
//     "localPosition": [0, 0, 0], "localScale": [1, 1, 1], "localEulerAngles": [0, 0, 0],
//     "components": [ { "type": "Camera", "orthographic": true, "orthographicSize": 1 },
//                     { "type": "MyScript", "m_speed": 2.5, "m_color": [1, 0, 0, 1], "m_mode": "Fast",
//                       "m_target": "child/grandchild", "m_icon": "res:texture/icon" } ],
//     "children": [ { "name": "child", "children": [ { "name": "grandchild" } ] } ] }
// A component "type" is a class name (or full name) searched in every loaded assembly (Assembly-CSharp, Stubs...).
// Its other keys set fields (any field, by name) or settable properties. Values: numbers, strings, bools; enums by
// name; Vector2/3/4, Quaternion (x,y,z,w), Color (r,g,b[,a]) and Rect (x,y,w,h) as arrays; arrays/lists as arrays;
// [Serializable] classes as objects. A string for an Object-typed member is a path inside the prefab ("" = root,
// "a/b" = child a's child b; gives the GameObject, Transform or component of the member's type) or "res:<path>" for
// Resources.Load(<path>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    static class AssetDecoder
    {
        static readonly string[] s_text = { ".txt", ".json", ".bytes", ".xml", ".lua", ".csv", ".html", ".htm" };
        static readonly string[] s_image = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };
        static readonly string[] s_audio = { ".ogg", ".wav", ".mp3" };

        /// Decodes the asset named name whose file extension is ext; null when the extension is no asset.
        internal static Object Decode(string name, string ext, Func<byte[]> read, Type type)
        {
            ext = ext.ToLowerInvariant();
            if (s_text.Contains(ext)) return new TextAsset(name, read());
            if (ext == ".prefab") return BuildPrefab(name, Encoding.UTF8.GetString(read()));
            if (s_image.Contains(ext)) { Texture2D t = new Texture2D(2, 2) { name = name }; AssetDecoderImage.ReadSize(read(), t); return t; }
            if (s_audio.Contains(ext)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (ext == ".shader") return new Shader { name = name };
            if (ext == ".mat") return new Material(Shader.Find("Standard")) { name = name };
            return null;
        }

        /// The asset as the requested type: itself, a prefab's root component, a texture's sprite; else null.
        internal static Object Fit(Object asset, Type type)
        {
            if (type == null || type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (asset is Texture2D tex && type == typeof(Sprite)) return tex.m_sprite ?? (tex.m_sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)));
            return null;
        }

        // ---- prefab JSON ----

        static GameObject BuildPrefab(string name, string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            var members = new List<(Component, JsonElement)>();
            GameObject root = BuildNode(doc.RootElement, name, null, members);
            foreach (var (component, element) in members)
                foreach (JsonProperty p in element.EnumerateObject())
                    if (p.Name != "type") SetMember(component, p.Name, p.Value, root);
            return root;
        }

        static GameObject BuildNode(JsonElement e, string default_name, Transform parent, List<(Component, JsonElement)> members)
        {
            GameObject go = new GameObject(Str(e, "name") ?? default_name, true);
            if (e.TryGetProperty("active", out JsonElement a)) go.m_active_self = a.GetBoolean();
            if (e.TryGetProperty("layer", out JsonElement l)) go.layer = l.GetInt32();
            if (Str(e, "tag") != null) go.tag = Str(e, "tag");
            Transform t = go.transform;
            if (e.TryGetProperty("localPosition", out JsonElement p)) t.m_local_position = (Vector3)Convert(p, typeof(Vector3), null);
            if (e.TryGetProperty("localScale", out JsonElement s)) t.m_local_scale = (Vector3)Convert(s, typeof(Vector3), null);
            if (e.TryGetProperty("localEulerAngles", out JsonElement r)) t.m_local_rotation = Quaternion.Euler((Vector3)Convert(r, typeof(Vector3), null));
            if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    Type type = FindType(Str(c, "type"));
                    if (type == null) { Debug.LogWarning("Prefab " + default_name + ": no component type " + Str(c, "type")); continue; }
                    members.Add((go.AddComponent(type), c));
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) BuildNode(c, "GameObject", t, members);
            return go;
        }

        static string Str(JsonElement e, string key) { return e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null; }

        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_types)
            {
                if (s_types.TryGetValue(name, out Type found)) return found;
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = asm.GetType(name) ?? asm.GetType("UnityEngine." + name);
                    if (found == null)
                        try { found = asm.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t)); }
                        catch (ReflectionTypeLoadException) { }
                    if (found != null) break;
                }
                return s_types[name] = found;
            }
        }

        static void SetMember(object target, string name, JsonElement value, GameObject root)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
            }
            PropertyInfo prop = target.GetType().GetProperty(name, flags);
            if (prop != null && prop.CanWrite) { prop.SetValue(target, Convert(value, prop.PropertyType, root)); return; }
            Debug.LogWarning("Prefab " + root.name + ": " + target.GetType().Name + " has no member " + name);
        }

        static float[] Floats(JsonElement e) { return e.EnumerateArray().Select(x => x.GetSingle()).ToArray(); }
        static float At(float[] f, int i, float fallback) { return i < f.Length ? f[i] : fallback; }

        /// A JSON value as a value of type (see the header); root resolves Object paths.
        static object Convert(JsonElement e, Type type, GameObject root)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString(), true) : Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return System.Convert.ChangeType(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText(), type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2)) { float[] f = Floats(e); return new Vector2(At(f, 0, 0), At(f, 1, 0)); }
            if (type == typeof(Vector3)) { float[] f = Floats(e); return new Vector3(At(f, 0, 0), At(f, 1, 0), At(f, 2, 0)); }
            if (type == typeof(Vector4)) { float[] f = Floats(e); return new Vector4(At(f, 0, 0), At(f, 1, 0), At(f, 2, 0), At(f, 3, 0)); }
            if (type == typeof(Quaternion)) { float[] f = Floats(e); return new Quaternion(At(f, 0, 0), At(f, 1, 0), At(f, 2, 0), At(f, 3, 1)); }
            if (type == typeof(Color)) { float[] f = Floats(e); return new Color(At(f, 0, 0), At(f, 1, 0), At(f, 2, 0), At(f, 3, 1)); }
            if (type == typeof(Rect)) { float[] f = Floats(e); return new Rect(At(f, 0, 0), At(f, 1, 0), At(f, 2, 0), At(f, 3, 0)); }
            if (typeof(Object).IsAssignableFrom(type)) return Reference(e.GetString(), type, root);
            if (type.IsArray)
            {
                JsonElement[] items = e.EnumerateArray().ToArray();
                Array a = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) a.SetValue(Convert(items[i], type.GetElementType(), root), i);
                return a;
            }
            if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], root));
                return list;
            }
            object obj = Activator.CreateInstance(type, true);
            foreach (JsonProperty p in e.EnumerateObject()) SetMember(obj, p.Name, p.Value, root);
            return obj;
        }

        static Object Reference(string path, Type type, GameObject root)
        {
            if (path == null) return null;
            if (path.StartsWith("res:"))
            {
                Object asset = Resources.Load(path.Substring(4), typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type);
                return Fit(asset, type);
            }
            Transform t = path == "" || path == "." ? root.transform : root.transform.Find(path);
            if (t == null) return null;
            if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
            return t.GetComponent(type);
        }
    }

    static class AssetDecoderImage
    {
        /// Image size from a PNG or JPEG header; the texture keeps its size when there is none.
        internal static void ReadSize(byte[] b, Texture2D t)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                t.m_width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
                t.m_height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
                return;
            }
            for (int i = 2; i + 9 < b.Length && b[0] == 0xFF && b[1] == 0xD8;)
            {
                if (b[i] != 0xFF) break;
                int marker = b[i + 1], len = b[i + 2] << 8 | b[i + 3];
                if (marker >= 0xC0 && marker <= 0xC3) { t.m_height = b[i + 5] << 8 | b[i + 6]; t.m_width = b[i + 7] << 8 | b[i + 8]; return; }
                i += 2 + len;
            }
        }
    }
}
