// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: the owner GameObject, component lookup, messages, enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The accessors, component lookups and message calls forward to the owning GameObject, which
    /// AddComponent links through m_game_object. Behaviour's enabled setter sends OnEnable or
    /// OnDisable only once Awake has run (m_awoken), so the first OnEnable comes from Lifecycle's
    /// wake pass instead.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_game_object;

        public GameObject gameObject { get { return m_game_object; } }
        public Transform transform { get { return m_game_object.transform; } }
        public override string name { get { return m_game_object.name; } set { m_game_object.name = value; } }
        public string tag { get { return m_game_object.tag; } set { m_game_object.tag = value; } }

        public Component GetComponent(Type type) { return m_game_object.GetComponent(type); }
        public T GetComponent<T>() { return m_game_object.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_game_object.GetComponent(type); }
        public Component GetComponentInChildren(Type t) { return m_game_object.GetComponentInChildren(t); }
        public T GetComponentInChildren<T>() { return m_game_object.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_game_object.GetComponentInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive = false) { return m_game_object.GetComponentsInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_game_object.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_game_object.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_game_object.GetComponentsInChildren(includeInactive, result); }
        public Component GetComponentInParent(Type t) { return m_game_object.GetComponentInParent(t); }
        public T GetComponentInParent<T>() { return m_game_object.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_game_object.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_game_object.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_game_object.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_game_object.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName) { m_game_object.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { m_game_object.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_game_object.BroadcastMessage(methodName, parameter, options); }

        internal override void DestroyNow()
        {
            if (this is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            Lifecycle.DestroyComponent(this);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_enabled = true;
        [NonSerialized] internal bool m_awoken;

        /// Enabling/disabling on an active GameObject calls OnEnable/OnDisable.
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (m_game_object != null && m_game_object.activeInHierarchy && m_awoken)
                    Messages.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }
}
