// Stand-in for UnityEngine.MonoBehaviour, Coroutine and the yield instructions: coroutines, Invoke/InvokeRepeating
// by method name (private too). PlayerLoop drives them each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_started;
        [NonSerialized] internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<PlayerLoop.Invocation> m_invokes = new List<PlayerLoop.Invocation>();


        /// Runs the routine up to its first yield now, then each frame in PlayerLoop. Needs an active GameObject, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1) ?? Messages.Find(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            IEnumerator routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Start(routine, methodName);
        }
        Coroutine Start(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (m_destroyed || !m_game_object.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine, methodName);
            m_coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(string methodName) { foreach (Coroutine c in m_coroutines.ToArray()) if (c.m_method == methodName) c.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in m_coroutines.ToArray()) if (c.m_root == routine) c.Stop(); }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_owner == this) routine.Stop(); }
        public void StopAllCoroutines() { foreach (Coroutine c in m_coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) { AddInvoke(methodName, time, -1f); }
        /// <summary>
        /// A repeatRate of 0 or less is accepted here, and the method then runs only once, because
        /// RunInvokes removes an invocation whose repeat is not positive; Unity instead rejects
        /// such a small repeat rate with an exception.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { AddInvoke(methodName, time, repeatRate); }
        void AddInvoke(string methodName, float time, float repeat)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
            m_invokes.Add(new PlayerLoop.Invocation { m_method = m, m_due = Time.time + Math.Max(0f, time), m_repeat = repeat });
        }
        public void CancelInvoke() { m_invokes.Clear(); }
        public void CancelInvoke(string methodName) { m_invokes.RemoveAll(i => i.m_method.Name == methodName); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    /// A running coroutine: a stack of enumerators (nested IEnumerator yields) and what the top one waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_root;
        internal readonly string m_method;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_wait;
        internal float m_resume_time;
        internal int m_step_frame = -1;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            m_owner = owner; m_root = routine; m_method = method;
            m_stack.Push(routine);
        }

        internal void Stop() { m_done = true; m_stack.Clear(); m_owner.m_coroutines.Remove(this); }

        /// Whether the current wait is over: end-of-frame waits end in the end-of-frame phase, others in a later frame.
        internal bool Ready(bool end_of_frame)
        {
            if (m_done) return false;
            object w = m_wait;
            if (w is WaitForEndOfFrame) return end_of_frame;
            if (end_of_frame || m_step_frame == Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= m_resume_time;
            if (w is Coroutine c) return c.m_done;
            if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        /// Runs the coroutine until its next wait or its end.
        internal void Step()
        {
            m_step_frame = Time.frameCount;
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (m_done) return;
                if (!more)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { m_stack.Push(nested); continue; }
                m_wait = y;
                if (y is WaitForSeconds ws) m_resume_time = Time.time + ws.m_seconds;
                else if (y is Coroutine c && c.m_done) continue;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// Finished at once (the only one here is Resources.UnloadUnusedAssets).
    public class AsyncOperation : YieldInstruction { public bool isDone { get { return true; } } }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
}
