// Stand-in for the Unity engine: Object, GameObject, Component, MonoBehaviour and coroutines.
// The engine's calls (Awake, Start, Update, OnGUI, OnDestroy, OnApplicationPause) are made by
// name from Host, as Unity makes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool IsDestroyed { get { return destroyed; } }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsDestroyed;
            bool bNull = ReferenceEquals(b, null) || b.IsDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Host.Destroy(obj, t);
        }

        public static void DestroyObject(Object obj, float t = 0f)
        {
            Host.Destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Host.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Any object is flagged here, with no check that its GameObject is a root; Unity's
            // DontDestroyOnLoad works only for root GameObjects and warns otherwise.
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.keptOnLoad = true;
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            // Only Awake is called here; Unity also calls OnEnable on a new component right after
            // Awake, and this stub does not.
            Host.Call(component, "Awake");
            return component;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (var component in components.ToArray())
            {
                Host.Call(component, methodName, value);
            }
        }

        // The newest live object of that name.
        public static GameObject Find(string name)
        {
            return Host.objects.LastOrDefault(o => o.name == name && !o.destroyed);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal override bool IsDestroyed
        {
            get { return destroyed || gameObject.destroyed; }
        }
    }

    public class Coroutine
    {
        internal string methodName;
        internal IEnumerator routine;
        internal Func<bool> ready;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Host.Call(this, methodName), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            coroutines.RemoveAll(c => c.methodName == methodName);
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            var coroutine = new Coroutine { methodName = methodName, routine = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        // Runs the coroutine to its next yield and works out when it may go on.
        internal void Resume(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            object current = coroutine.routine.Current;
            int frame = Host.Frame;
            if (current is WaitForSeconds wait)
            {
                float due = Host.Time + wait.seconds;
                coroutine.ready = () => Host.Time >= due;
            }
            else if (current is WWW www)
            {
                coroutine.ready = () => www.isDone;
            }
            else
            {
                coroutine.ready = () => Host.Frame > frame;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
