// Stand-in for Unity's player loop (no Unity counterpart as a type): the host runs frames, sends messages, taps, plug-in callbacks, pause, focus and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Live objects and components, in creation order.
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Component> s_Components = new List<Component>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_PendingDestroy = new List<Object>();
        private static readonly List<KeyValuePair<GameObject, int>> s_Taps = new List<KeyValuePair<GameObject, int>>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        // True while a scene's build method runs: what it makes wakes after it returns.
        internal static bool s_Building;
        internal static bool s_InFrame;

        public static void Frame(float deltaTime)
        {
            s_InFrame = true;
            try
            {
                Time.Advance(deltaTime);
                RunStarts();
                SendToLive("Update");
                RunCoroutines();
                SendToLive("LateUpdate");
                // OnGUI is sent once a frame here, whereas Unity can call it several times per
                // frame, once per GUI event.
                SendToLive("OnGUI");
                // Releases and clicks come after LateUpdate and OnGUI here, whereas Unity's event
                // system sends them from its own Update.
                ReleaseTaps();
                ProcessPendingDestroys();
                SceneManager.ProcessPendingLoads();
                Input.EndFrame();
            }
            finally
            {
                s_InFrame = false;
            }
        }

        public static void Pause(bool paused)
        {
            SendToActive("OnApplicationPause", paused);
        }

        public static void Focus(bool focused)
        {
            SendToActive("OnApplicationFocus", focused);
        }

        public static void Quit()
        {
            SendToActive("OnApplicationQuit");
            foreach (GameObject root in s_Objects.Where(g => g.transform.m_Parent == null).ToArray())
            {
                DestroyNow(root, true);
            }
            s_PendingDestroy.Clear();
        }

        /// <summary>
        /// The target is taken as given, with no raycast, so raycastTarget, overlapping graphics
        /// and blocking canvas groups have no effect, unlike in Unity's event system.
        /// </summary>
        public static void Tap(GameObject target)
        {
            if (target == null)
            {
                return;
            }
            PointerEventData data = new PointerEventData(null);
            // Only the target's own components get these events, whereas Unity's event system
            // passes a press up to the nearest parent that handles it.
            foreach (IPointerEnterHandler handler in Handlers<IPointerEnterHandler>(target))
            {
                Guard(() => handler.OnPointerEnter(data));
            }
            foreach (IPointerDownHandler handler in Handlers<IPointerDownHandler>(target))
            {
                Guard(() => handler.OnPointerDown(data));
            }
            s_Taps.Add(new KeyValuePair<GameObject, int>(target, Time.s_FrameCount));
        }

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            GameObject target = s_Objects.FirstOrDefault(g => g.IsAlive && g.activeInHierarchy && g.name == gameObjectName);
            if (target == null)
            {
                Debug.Log("SendMessage: object " + gameObjectName + " not found!");
                return;
            }
            bool received = false;
            foreach (Component component in target.m_Components.ToArray())
            {
                MethodInfo method = FindMethod(component.GetType(), methodName, typeof(string)) ?? FindMethod(component.GetType(), methodName);
                if (method == null || component.m_Destroyed)
                {
                    continue;
                }
                received = true;
                object[] args = method.GetParameters().Length == 1 ? new object[] { message } : new object[0];
                Invoke(method, component, args);
            }
            if (!received)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                go.m_Destroyed = true;
            }
            foreach (Component component in s_Components.ToArray())
            {
                component.m_Destroyed = true;
            }
            foreach (Coroutine coroutine in s_Coroutines)
            {
                coroutine.m_Done = true;
            }
            s_Objects.Clear();
            s_Components.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_Taps.Clear();
            s_Building = false;
            SceneManager.Clear();
            Input.Clear();
            AndroidJavaObject.Answers.Clear();
            lock (Exceptions)
            {
                Exceptions.Clear();
            }
            AudioListener.pause = false;
            Time.Clear();
            PlayerPrefs.Reload();
            AdColony.Ads.Reset();
            OnePF.OpenIAB.Reset();
        }

        // ---- Reporting

        internal static void ReportException(Exception ex)
        {
            TargetInvocationException invocation = ex as TargetInvocationException;
            if (invocation != null && invocation.InnerException != null)
            {
                ex = invocation.InnerException;
            }
            Debug.Write("Exception: " + ex);
            lock (Exceptions)
            {
                Exceptions.Add(ex);
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                ReportException(ex);
            }
        }

        // ---- Objects and components

        internal static void RegisterObject(GameObject go)
        {
            s_Objects.Add(go);
        }

        // Attaches a new component without its required components, fields or messages.
        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = go;
            component.m_HeldForScene = s_Building;
            go.m_Components.Add(component);
            s_Components.Add(component);
            return component;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return go.transform;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type of each RequireComponent is added, whereas Unity's attribute
                // can name up to three and adds each.
                Type required = require.m_Type0;
                if (go.GetComponent(required) == null)
                {
                    AddComponent(go, required.IsAbstract && typeof(Graphic).IsAssignableFrom(required) ? typeof(Image) : required);
                }
            }
            // DisallowMultipleComponent is not checked, so a second copy is added where Unity
            // would refuse it.
            Component component = CreateComponent(go, type);
            FieldFiller.Fill(component);
            RefreshComponent(component);
            return component;
        }

        // Brings every component of the object and its children in line with its activation: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject go)
        {
            if (go.m_Destroyed)
            {
                return;
            }
            foreach (Component component in go.m_Components.ToArray())
            {
                RefreshComponent(component);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void RefreshComponent(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour == null || behaviour.m_Destroyed || behaviour.m_Dying)
            {
                return;
            }
            if (!behaviour.gameObject.activeInHierarchy)
            {
                if (behaviour.m_Live)
                {
                    behaviour.m_Live = false;
                    Send(behaviour, "OnDisable");
                }
                MonoBehaviour mono = behaviour as MonoBehaviour;
                if (mono != null)
                {
                    StopCoroutines(mono);
                }
                return;
            }
            if (behaviour.m_HeldForScene)
            {
                return;
            }
            if (!behaviour.m_Awoken)
            {
                behaviour.m_Awoken = true;
                Send(behaviour, "Awake");
            }
            bool live = behaviour.m_Enabled && !behaviour.m_Destroyed && behaviour.gameObject.activeInHierarchy;
            if (live && !behaviour.m_Live)
            {
                behaviour.m_Live = true;
                Send(behaviour, "OnEnable");
            }
            else if (!live && behaviour.m_Live)
            {
                behaviour.m_Live = false;
                Send(behaviour, "OnDisable");
            }
        }

        // After a scene's build method: wakes what it made, in creation order.
        internal static void WakeHeld()
        {
            List<Component> held = s_Components.Where(c => c.m_HeldForScene).ToList();
            foreach (Component component in held)
            {
                component.m_HeldForScene = false;
            }
            foreach (Component component in held)
            {
                RefreshComponent(component);
            }
        }

        // ---- Destroying

        internal static void ScheduleDestroy(Object obj)
        {
            if (!s_PendingDestroy.Contains(obj))
            {
                s_PendingDestroy.Add(obj);
            }
        }

        private static void ProcessPendingDestroys()
        {
            for (int round = 0; round < 100 && s_PendingDestroy.Count > 0; round++)
            {
                Object[] pending = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object obj in pending)
                {
                    DestroyNow(obj, true);
                }
            }
        }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (obj.m_Destroyed || obj.m_Dying)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                DestroyGameObject(go, messages);
            }
            else if (component is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (component != null)
            {
                component.m_Dying = true;
                Behaviour behaviour = component as Behaviour;
                if (messages && behaviour != null)
                {
                    if (behaviour.m_Live)
                    {
                        behaviour.m_Live = false;
                        Send(behaviour, "OnDisable");
                    }
                    if (behaviour.m_Awoken)
                    {
                        Send(behaviour, "OnDestroy");
                    }
                }
                Forget(component);
                s_Components.Remove(component);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyGameObject(GameObject go, bool messages)
        {
            List<GameObject> all = new List<GameObject>();
            CollectHierarchy(go, all);
            foreach (GameObject member in all)
            {
                member.m_Dying = true;
            }
            if (messages)
            {
                foreach (GameObject member in all)
                {
                    foreach (Behaviour behaviour in member.m_Components.OfType<Behaviour>().ToArray())
                    {
                        if (behaviour.m_Live && !behaviour.m_Destroyed)
                        {
                            behaviour.m_Live = false;
                            Send(behaviour, "OnDisable");
                        }
                    }
                }
                foreach (GameObject member in all)
                {
                    foreach (Behaviour behaviour in member.m_Components.OfType<Behaviour>().ToArray())
                    {
                        if (behaviour.m_Awoken && !behaviour.m_Destroyed)
                        {
                            Send(behaviour, "OnDestroy");
                        }
                    }
                }
            }
            Transform parent = go.transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(go.transform);
            }
            foreach (GameObject member in all)
            {
                foreach (Component component in member.m_Components.ToArray())
                {
                    Forget(component);
                }
                member.m_Destroyed = true;
            }
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
        }

        private static void CollectHierarchy(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                CollectHierarchy(child.gameObject, all);
            }
        }

        private static void Forget(Component component)
        {
            MonoBehaviour mono = component as MonoBehaviour;
            if (mono != null)
            {
                StopCoroutines(mono);
            }
            Behaviour behaviour = component as Behaviour;
            if (behaviour != null)
            {
                behaviour.m_Live = false;
            }
            if (!(component is Transform))
            {
                component.gameObject.m_Components.Remove(component);
            }
            component.m_Destroyed = true;
        }

        // ---- Coroutines

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in s_Coroutines)
            {
                if (coroutine.m_Owner == owner)
                {
                    coroutine.m_Done = true;
                }
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine coroutine in s_Coroutines.ToArray())
            {
                if (coroutine.m_Done)
                {
                    continue;
                }
                MonoBehaviour owner = coroutine.m_Owner;
                if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
                {
                    coroutine.m_Done = true;
                    continue;
                }
                bool ready;
                try
                {
                    ready = coroutine.Ready();
                }
                catch (Exception ex)
                {
                    coroutine.m_Done = true;
                    ReportException(ex);
                    continue;
                }
                if (ready)
                {
                    coroutine.Step();
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- Frame phases

        private static void RunStarts()
        {
            for (int round = 0; round < 100; round++)
            {
                MonoBehaviour[] pending = s_Components.OfType<MonoBehaviour>().Where(b => b.m_Live && !b.m_Started).ToArray();
                if (pending.Length == 0)
                {
                    return;
                }
                foreach (MonoBehaviour behaviour in pending)
                {
                    if (!behaviour.m_Live || behaviour.m_Started || behaviour.m_Destroyed)
                    {
                        continue;
                    }
                    behaviour.m_Started = true;
                    IEnumerator routine = Send(behaviour, "Start") as IEnumerator;
                    if (routine != null && !behaviour.m_Destroyed && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }
        }

        private static void SendToLive(string message)
        {
            foreach (MonoBehaviour behaviour in s_Components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.m_Live && behaviour.m_Started && !behaviour.m_Destroyed)
                {
                    Send(behaviour, message);
                }
            }
        }

        private static void SendToActive(string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in s_Components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.m_Awoken && !behaviour.m_Destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, message, args);
                }
            }
        }

        // ---- Taps

        private static IEnumerable<T> Handlers<T>(GameObject target) where T : class
        {
            foreach (Component component in target.m_Components.ToArray())
            {
                T handler = component as T;
                Behaviour behaviour = component as Behaviour;
                if (handler != null && !component.m_Destroyed && (behaviour == null || (behaviour.m_Enabled && target.activeInHierarchy)))
                {
                    yield return handler;
                }
            }
        }

        private static void ReleaseTaps()
        {
            List<KeyValuePair<GameObject, int>> due = s_Taps.Where(t => t.Value < Time.s_FrameCount).ToList();
            s_Taps.RemoveAll(t => t.Value < Time.s_FrameCount);
            foreach (KeyValuePair<GameObject, int> tap in due)
            {
                GameObject target = tap.Key;
                if (target == null)
                {
                    continue;
                }
                PointerEventData data = new PointerEventData(null);
                foreach (IPointerUpHandler handler in Handlers<IPointerUpHandler>(target))
                {
                    Guard(() => handler.OnPointerUp(data));
                }
                // No pointer click event is sent: only a Button on the target gets its onClick,
                // whereas Unity sends the click to every IPointerClickHandler it reaches, Button
                // being one.
                Button button = target.GetComponent<Button>();
                if (button != null && button.enabled && button.interactable && target.activeInHierarchy)
                {
                    Guard(() => button.onClick.Invoke());
                }
                if (target == null)
                {
                    continue;
                }
                foreach (IPointerExitHandler handler in Handlers<IPointerExitHandler>(target))
                {
                    Guard(() => handler.OnPointerExit(data));
                }
            }
        }

        // ---- Messages

        internal static object Send(Component target, string message, params object[] args)
        {
            Type[] types = args.Length == 0 ? Type.EmptyTypes : args.Select(a => a.GetType()).ToArray();
            MethodInfo method = FindMethod(target.GetType(), message, types);
            if (method == null)
            {
                return null;
            }
            return Invoke(method, target, args);
        }

        private static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (Exception ex)
            {
                ReportException(ex);
                return null;
            }
        }

        // The most derived declaration with that name and those parameters, private ones too, below the engine's base classes.
        private static MethodInfo FindMethod(Type type, string name, params Type[] parameters)
        {
            Dictionary<string, MethodInfo> methods;
            if (!s_Messages.TryGetValue(type, out methods))
            {
                methods = new Dictionary<string, MethodInfo>();
                s_Messages[type] = methods;
            }
            string key = parameters.Length == 0 ? name : name + "(" + string.Join(",", parameters.Select(p => p.FullName).ToArray()) + ")";
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
            }
            methods[key] = found;
            return found;
        }
    }
}
