// Stand-in for Unity's UnityEngine.MonoBehaviour and its coroutines (Coroutine, WaitForSeconds, WaitForSecondsRealtime, CustomYieldInstruction, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Host.s_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = null;
            for (Type type = GetType(); method == null && type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (MethodInfo candidate in type.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (candidate.Name == methodName && typeof(IEnumerator).IsAssignableFrom(candidate.ReturnType) && candidate.GetParameters().Length <= 1)
                    {
                        method = candidate;
                        break;
                    }
                }
            }
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            object[] args = new object[0];
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 1)
            {
                object arg = value;
                Type parameterType = parameters[0].ParameterType;
                if (arg != null && !parameterType.IsInstanceOfType(arg))
                {
                    arg = Convert.ChangeType(arg, parameterType);
                }
                args = new[] { arg };
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, args));
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        private const double Epsilon = 1e-5;

        internal readonly MonoBehaviour m_Owner;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private object m_Waiting;
        private int m_YieldFrame;
        private double m_WaitUntil;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        // Whether what the coroutine last yielded is over; never in the frame it yielded.
        internal bool Ready()
        {
            if (Time.s_FrameCount <= m_YieldFrame)
            {
                return false;
            }
            if (m_Waiting == null)
            {
                return true;
            }
            if (m_Waiting is WaitForSeconds)
            {
                return Time.s_Time + Epsilon >= m_WaitUntil;
            }
            Coroutine other = m_Waiting as Coroutine;
            if (other != null)
            {
                return other.m_Done;
            }
            CustomYieldInstruction custom = m_Waiting as CustomYieldInstruction;
            if (custom != null)
            {
                return !custom.keepWaiting;
            }
            AsyncOperation operation = m_Waiting as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            return true;
        }

        // Runs the coroutine up to its next yield; a yielded IEnumerator runs nested at once.
        internal void Step()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception ex)
                {
                    m_Done = true;
                    Host.ReportException(ex);
                    return;
                }
                if (m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        m_Done = true;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator && !(current is CustomYieldInstruction))
                {
                    m_Stack.Push((IEnumerator)current);
                    continue;
                }
                m_Waiting = current;
                m_YieldFrame = Time.s_FrameCount;
                WaitForSeconds seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    m_WaitUntil = Time.s_Time + seconds.m_Seconds;
                }
                WaitForSecondsRealtime realtime = current as WaitForSecondsRealtime;
                if (realtime != null)
                {
                    realtime.Begin();
                }
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    /// <summary>
    /// Unity's CustomYieldInstruction is itself an IEnumerator whose MoveNext returns keepWaiting;
    /// this stub's is not, so Step and Ready deal with it only through keepWaiting.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private const double Epsilon = 1e-5;

        private readonly float m_Seconds;
        private double m_WaitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            m_Seconds = time;
        }

        // The wait starts when the coroutine yields it, on the host-driven unscaled clock.
        internal void Begin()
        {
            m_WaitUntil = Time.s_UnscaledTime + m_Seconds;
        }

        public override bool keepWaiting
        {
            get
            {
                // Unity starts this wait at the first keepWaiting check, which Ready makes only
                // from the frame after the yield, so in this stub a yielded wait ends one frame's
                // time sooner than in Unity; this check starts it only for an instance that was
                // never yielded.
                if (m_WaitUntil < 0)
                {
                    Begin();
                }
                return Time.s_UnscaledTime + Epsilon < m_WaitUntil;
            }
        }
    }

    /// <summary>
    /// Unity's AsyncOperation also has the completed event and allowSceneActivation; this stub has
    /// neither, and isDone and progress change only through their internal fields.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public float progress
        {
            get { return m_Progress; }
        }
    }
}
