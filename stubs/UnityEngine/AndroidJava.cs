// Stand-in for UnityEngine.AndroidJavaClass / AndroidJavaObject / AndroidJavaException: there is no Java VM here,
// so creating one throws AndroidJavaException, as Unity does for a Java class it cannot find.
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { throw NoClass(className); }
        internal protected AndroidJavaObject() { }
        internal static AndroidJavaException NoClass(string className) { return new AndroidJavaException("java.lang.ClassNotFoundException: " + className); }
        public void Call(string methodName, params object[] args) { throw NoClass(methodName); }
        public T Call<T>(string methodName, params object[] args) { throw NoClass(methodName); }
        public void CallStatic(string methodName, params object[] args) { throw NoClass(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NoClass(methodName); }
        public T Get<T>(string fieldName) { throw NoClass(fieldName); }
        public T GetStatic<T>(string fieldName) { throw NoClass(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw NoClass(className); }
    }
}
