// Stand-in for ToLua's LuaInterface.LuaFileUtils: finds and reads Lua files; they live under
// Assets/Lua relative to the current directory.
using System.Collections.Generic;
using System.IO;

namespace LuaInterface
{
    public class LuaFileUtils
    {
        static LuaFileUtils s_instance;
        /// <summary>
        /// Starts with one fixed pattern; ToLua's list starts empty and is filled through
        /// AddSearchPath, which this stub lacks.
        /// </summary>
        protected List<string> m_search_paths = new List<string> { "Assets/Lua/?.lua" };

        public LuaFileUtils()
        {
            s_instance = this;
        }

        public static LuaFileUtils Instance
        {
            get { return s_instance ?? new LuaFileUtils(); }
            protected set { s_instance = value; }
        }

        public IEnumerable<string> SearchPaths { get { return m_search_paths; } }

        public string FindFile(string fileName)
        {
            if (fileName.EndsWith(".lua"))
                fileName = fileName.Substring(0, fileName.Length - 4);
            foreach (string path in m_search_paths)
            {
                string full = path.Replace("?", fileName);
                if (File.Exists(full))
                    return full;
            }
            return null;
        }

        public virtual byte[] ReadFile(string fileName)
        {
            string path = FindFile(fileName);
            return path == null ? null : File.ReadAllBytes(path);
        }
    }
}
