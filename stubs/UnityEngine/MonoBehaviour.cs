// Stand-in for UnityEngine.MonoBehaviour: coroutines (by enumerator or by method name), Invoke,
// and the yield instructions the scripts use. The frame loop that drives them is in Runtime.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized]
        internal bool awoken;
        [NonSerialized]
        internal bool enableCalled;
        [NonSerialized]
        internal bool started;
        [NonSerialized]
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Runtime.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return Begin((IEnumerator)m.Invoke(this, args), methodName);
        }

        private Coroutine Begin(IEnumerator routine, string methodName)
        {
            if (destroyed) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            coroutines.Add(co);
            Runtime.Advance(co);
            return co;
        }

        public void StopCoroutine(string methodName) { coroutines.RemoveAll(c => Stop(c, c.methodName == methodName)); }

        public void StopCoroutine(IEnumerator routine) { coroutines.RemoveAll(c => Stop(c, c.stack.Count > 0 && c.stack.ToArray()[c.stack.Count - 1] == routine)); }

        public void StopCoroutine(Coroutine routine) { coroutines.RemoveAll(c => Stop(c, c == routine)); }

        public void StopAllCoroutines() { coroutines.RemoveAll(c => Stop(c, true)); }

        private static bool Stop(Coroutine c, bool matches)
        {
            if (matches) c.done = true;
            return matches;
        }

        public void Invoke(string methodName, float time) { Runtime.ScheduleInvoke(this, methodName, time); }

        public void CancelInvoke(string methodName) { Runtime.CancelInvoke(this, methodName); }
    }
}
