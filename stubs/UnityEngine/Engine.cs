// Stand-in of the Unity engine's player loop (the engine itself is not rebuilt): frames, coroutines, Invoke, focus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static List<(MonoBehaviour owner, IEnumerator routine, Func<bool> ready)> routines = new List<(MonoBehaviour, IEnumerator, Func<bool>)>();
        static List<(MonoBehaviour owner, string method, double time)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static List<AsyncOperation> operations = new List<AsyncOperation>();
        static double Now => clock.Elapsed.TotalSeconds;

        // один кадр: Start, Update, загрузка сцен, Invoke, корутины
        public static void Frame()
        {
            List<MonoBehaviour> list = Object.FindObjectsOfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour m in list)
                if (m && !m.startCalled && m.gameObject.activeInHierarchy) { m.startCalled = true; m.Call("Start"); }
            foreach (MonoBehaviour m in list)
                if (m && m.gameObject.activeInHierarchy) m.Call("Update");
            foreach (AsyncOperation op in operations.ToList()) op.Step();
            foreach (var i in invokes.Where(i => i.time <= Now).ToList())
            {
                invokes.Remove(i);
                if (i.owner) i.owner.Call(i.method);
            }
            foreach (var r in routines.ToList())
            {
                routines.Remove(r);
                if (r.owner && r.owner.gameObject.activeInHierarchy) Run(r.owner, r.routine, r.ready);
            }
        }

        // кадры, пока не пройдёт столько реальных секунд
        public static void Wait(float seconds)
        {
            double end = Now + seconds;
            do { Frame(); Thread.Sleep(10); } while (Now < end);
        }

        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour m in Object.FindObjectsOfType<MonoBehaviour>()) m.Call("OnApplicationFocus", focus);
        }

        internal static void Later(MonoBehaviour owner, string method, float seconds) => invokes.Add((owner, method, Now + seconds));

        internal static void Run(MonoBehaviour owner, IEnumerator routine, Func<bool> ready = null)
        {
            if (ready != null && !ready()) { routines.Add((owner, routine, ready)); return; }
            if (!routine.MoveNext()) return;
            double start = Now;
            object y = routine.Current;
            // Only real-time waits and scene loads are waited on; any other yielded object resumes
            // the routine on the next Frame, whereas Unity waits for, say, a yielded Coroutine to
            // end.
            Func<bool> next = y is WaitForSecondsRealtime w ? () => Now >= start + w.seconds
                : y is AsyncOperation op ? () => op.isDone : () => true;
            routines.Add((owner, routine, next));
        }
    }
}
