// Stand-in only (not a Unity API): the player loop that Unity's engine runs, driven by the host program (player/)
// and by tests. RunFrame(): advance Time, Start new components, Update, due Invokes, coroutines, LateUpdate,
// OnGUI (one pass; GUI keeps what it draws until the next), end-of-frame waits, pending Destroys.
// Run(maxFrames) paces frames at Application.targetFrameRate until Application.Quit (or maxFrames; -1 = forever).
// SendApplicationPause(bool), Quit(), Reset() (tests).
// Components and objects are main-thread only. Also holds UnityEngine.Time.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal sealed class Invocation { internal MethodInfo m_method; internal float m_due; internal float m_repeat; }

        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> s_pending_destroy = new List<(Object, float)>();
        static bool s_stopped;

        internal static void Register(MonoBehaviour mb) { s_behaviours.Add(mb); }
        internal static void Unregister(MonoBehaviour mb) { s_behaviours.Remove(mb); }
        internal static void ScheduleDestroy(Object obj, float delay) { s_pending_destroy.Add((obj, Time.time + delay)); }

        /// Whether Run stopped (Quit was delivered).
        public static bool IsStopped { get { return s_stopped; } }

        static bool Live(MonoBehaviour mb) { return !mb.m_destroyed && mb.m_enabled && mb.m_game_object.activeInHierarchy; }

        /// One frame of the engine.
        public static void RunFrame()
        {
            Time.Advance();
            MonoBehaviour[] all = s_behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
                if (!mb.m_started && Live(mb)) { mb.m_started = true; Messages.Call(mb, "Start"); }
            foreach (MonoBehaviour mb in all) if (mb.m_started && Live(mb)) Messages.Call(mb, "Update");
            foreach (MonoBehaviour mb in all) RunInvokes(mb);
            foreach (MonoBehaviour mb in all) RunCoroutines(mb, false);
            foreach (MonoBehaviour mb in all) if (mb.m_started && Live(mb)) Messages.Call(mb, "LateUpdate");
            GUI.BeginFrame();
            foreach (MonoBehaviour mb in all) if (mb.m_started && Live(mb)) Messages.Call(mb, "OnGUI");
            foreach (MonoBehaviour mb in s_behaviours.ToArray()) RunCoroutines(mb, true);
            foreach (var pending in s_pending_destroy.ToArray())
            {
                if (pending.time > Time.time) continue;
                s_pending_destroy.Remove(pending);
                Object.DestroyImmediate(pending.obj);
            }
        }

        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (Invocation inv in mb.m_invokes.ToArray())
            {
                if (mb.m_destroyed || inv.m_due > Time.time || !mb.m_invokes.Contains(inv)) continue;
                if (inv.m_repeat > 0f) inv.m_due += inv.m_repeat; else mb.m_invokes.Remove(inv);
                Messages.Invoke(mb, inv.m_method, null);
            }
        }

        static void RunCoroutines(MonoBehaviour mb, bool end_of_frame)
        {
            foreach (Coroutine co in mb.m_coroutines.ToArray())
                if (!mb.m_destroyed && co.Ready(end_of_frame)) co.Step();
        }

        /// Runs frames paced at Application.targetFrameRate (30 when unset) until Quit or maxFrames (-1 = forever).
        public static void Run(int maxFrames)
        {
            s_stopped = false;
            Stopwatch clock = Stopwatch.StartNew();
            double next = 0;
            for (int frame = 0; (maxFrames < 0 || frame < maxFrames) && !s_stopped; frame++)
            {
                RunFrame();
                if (Application.s_quit_requested) { Quit(); break; }
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
                next += 1000.0 / fps;
                double wait = next - clock.Elapsed.TotalMilliseconds;
                if (wait > 0) Thread.Sleep((int)wait); else next = clock.Elapsed.TotalMilliseconds;
            }
        }

        /// Delivers OnApplicationPause(paused) to every live MonoBehaviour.
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.m_game_object.activeInHierarchy) continue;
                MethodInfo m = Messages.Find(mb.GetType(), "OnApplicationPause", 1);
                if (m != null) Messages.Invoke(mb, m, new object[] { paused });
            }
        }

        /// Delivers OnApplicationQuit to every live MonoBehaviour, then stops Run.
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed) Messages.Call(mb, "OnApplicationQuit");
            s_stopped = true;
            Application.s_quit_requested = false;
        }

        /// Destroys every scene object, clears the registries and sets time back to 0 (for tests).
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_scene.ToArray())
                if (go && go.transform.m_parent == null) Object.DestroyImmediate(go);
            GameObject.s_scene.Clear();
            Resources.ClearCache();
            s_behaviours.Clear();
            s_pending_destroy.Clear();
            s_stopped = false;
            Application.s_quit_requested = false;
            Time.Reset();
        }
    }

    /// Real elapsed time, advanced by PlayerLoop.RunFrame.
    public static class Time
    {
        static Stopwatch s_clock = Stopwatch.StartNew();
        static double s_last_frame;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        const float MAX_DELTA = 0.3333333f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }

        internal static void Advance()
        {
            double now = s_clock.Elapsed.TotalSeconds;
            float dt = (float)Math.Min(now - s_last_frame, MAX_DELTA);
            s_last_frame = now;
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            s_clock = Stopwatch.StartNew();
            s_last_frame = 0; time = 0; deltaTime = 0; unscaledDeltaTime = 0; frameCount = 0; timeScale = 1f;
        }
    }
}
