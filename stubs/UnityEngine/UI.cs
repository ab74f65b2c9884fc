// Stand-in for the Unity engine: the UI, events, event system and scene manager namespaces, with only
// the members that src/, the start and the tests call. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Slider : Behaviour
    {
        private float _value;

        /// <summary>Kept between the slider's minimum 0 and maximum 1.</summary>
        public float value
        {
            get { return _value; }
            set { _value = Mathf.Min(System.Math.Max(value, 0f), 1f); }
        }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
    }

    public class Button : Behaviour
    {
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };
        public bool interactable { get; set; } = true;
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        /// <summary>Set as soon as the event system is added, so that any Awake can use it.</summary>
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public EventSystem()
        {
            current = this;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void LoadScene(string sceneName)
        {
            EngineLoop.RequestLoad(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = EngineLoop.activeScene };
        }
    }
}
