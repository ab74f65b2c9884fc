// Stand-in for the Unity engine: objects, components and coroutines, only as far as src/, the start
// and the tests use them. The frame loop that drives them is in EngineLoop.cs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static void Destroy(Object obj)
        {
            EngineLoop.QueueDestroy(obj);
        }

        /// <summary>
        /// Copies a GameObject with its children and components, field values included, and wakes
        /// the copy when it is active.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var copy = ((GameObject)(Object)original).Copy(null);
            EngineLoop.WakeTree(copy);
            return (T)(Object)copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineLoop.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            EngineLoop.WakeTree(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            EngineLoop.WakeTree(this);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineLoop.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name + (parent == null ? "(Clone)" : "")) { tag = tag, activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.SetParent(parent);
            foreach (var component in components.Skip(1))
            {
                var clone = (Component)component.Clone();
                clone.gameObject = copy;
                (clone as MonoBehaviour)?.ResetLifecycle();
                copy.components.Add(clone);
            }
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal void ResetLifecycle()
        {
            awoken = false;
            started = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine.done = true;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        /// <summary>Keeps the world position, as the engine does by default.</summary>
        public void SetParent(Transform newParent)
        {
            var world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = world;
            EngineLoop.WakeTree(gameObject);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int lastFrame;
        internal double resumeAt;

        /// <summary>Runs the routine to its next yield and notes when it may go on.</summary>
        internal void Step()
        {
            lastFrame = EngineLoop.FrameCount;
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            var wait = routine.Current as WaitForSeconds;
            resumeAt = wait == null ? 0 : EngineLoop.scaledTime + wait.seconds;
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
