// Stand-in for ToLua's LuaInterface.LuaResLoader: a LuaFileUtils that falls back to a Lua file
// packed as a text asset under Resources/Lua.
using UnityEngine;

namespace LuaInterface
{
    public class LuaResLoader : LuaFileUtils
    {
        public override byte[] ReadFile(string fileName)
        {
            byte[] buffer = base.ReadFile(fileName);
            if (buffer != null)
                return buffer;
            TextAsset text = Resources.Load<TextAsset>("Lua/" + (fileName.EndsWith(".lua") ? fileName.Substring(0, fileName.Length - 4) : fileName));
            return text != null ? text.bytes : null;
        }
    }
}
