// Stand-in for UnityEngine.AndroidJavaClass / AndroidJavaObject / AndroidJavaException: there is no Java VM here.
// The Java classes of JavaSide.cs (the player activity and the game's Java proxies) answer their static calls;
// any other class throws AndroidJavaException, as Unity does for a Java class it cannot find.
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal string m_class_name;
        public AndroidJavaObject(string className, params object[] args) { throw NoClass(className); }
        internal protected AndroidJavaObject() { }
        internal static AndroidJavaException NoClass(string className) { return new AndroidJavaException("java.lang.ClassNotFoundException: " + className); }
        public void Call(string methodName, params object[] args) { throw NoClass(methodName); }
        public T Call<T>(string methodName, params object[] args) { throw NoClass(methodName); }
        public void CallStatic(string methodName, params object[] args) { JavaSide.Call(m_class_name, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)JavaSide.Call(m_class_name, methodName, args); }
        public T Get<T>(string fieldName) { throw NoClass(fieldName); }
        public T GetStatic<T>(string fieldName) { return (T)JavaSide.Call(m_class_name, fieldName, null); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            if (!JavaSide.Has(className)) throw NoClass(className);
            m_class_name = className;
        }
    }
}
