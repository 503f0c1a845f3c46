// Stand-in for the Java side reached through AndroidJavaClass: Unity's player class (its current activity) and the
// game's proxies in symera.android.notification. There are no Google Play services on this machine, so the proxy
// reports them disabled; the conversion tracker logs each call and sends nothing. Unknown members throw, as in Java.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    static class JavaSide
    {
        static readonly Dictionary<string, Func<string, object[], object>> s_classes = new Dictionary<string, Func<string, object[], object>>
        {
            { "com.unity3d.player.UnityPlayer", (member, args) =>
                member == "currentActivity" ? new AndroidJavaObject { m_class_name = "android.app.Activity" } : NoMember(member) },
            { "symera.android.notification.GooglePlayServiceProxy", (member, args) =>
                member == "IsGooglePlayServicescEnable" ? (object)false : NoMember(member) },
            { "symera.android.notification.GoogleConversionTrackingProxy", (member, args) =>
                member == "_GoogleConversionTracking" ? Log(member, args) : NoMember(member) },
        };

        public static bool Has(string class_name) { return class_name != null && s_classes.ContainsKey(class_name); }

        public static object Call(string class_name, string member, object[] args)
        {
            Func<string, object[], object> cls;
            if (class_name == null || !s_classes.TryGetValue(class_name, out cls)) throw AndroidJavaObject.NoClass(class_name);
            return cls(member, args);
        }

        static object Log(string member, object[] args)
        {
            Debug.Log("[Java] " + member + "(" + string.Join(", ", args ?? new object[0]) + ")");
            return null;
        }

        static object NoMember(string member) { throw new AndroidJavaException("java.lang.NoSuchMethodError: " + member); }
    }
}
