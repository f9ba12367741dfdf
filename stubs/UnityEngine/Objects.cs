// Stand-in for the Unity engine's objects, components and behaviours: only what the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Driver.Objects.Add(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>This object's components of type T, then those of its children by transform.parent.</summary>
        public T[] GetComponentsInChildren<T>() where T : class =>
            Driver.Objects.Where(o => o.IsUnder(this)).SelectMany(o => o.components.OfType<T>()).ToArray();

        bool IsUnder(GameObject root)
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject == root)
                    return true;
            return false;
        }

        internal IEnumerable<MonoBehaviour> Behaviours => components.OfType<MonoBehaviour>();

        /// <summary>
        /// A tag that no object carries gives null in this stub; Unity also gives null then, but
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Driver.Objects.FirstOrDefault(o => o.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public AudioSource audio => gameObject?.GetComponent<AudioSource>();
        public Renderer renderer => gameObject?.GetComponent<Renderer>();

        public T GetComponent<T>() where T : class => gameObject?.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() where T : class => gameObject?.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;
    }

    public class Behaviour : Component
    {
    }

    /// <summary>Receives Start, Update and OnGUI from the driver; runs coroutines.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Driver.StartRoutine(this, null, routine);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = GetType().GetMethod(methodName, Driver.AnyInstance);
            var args = method.GetParameters().Length == 0 ? null : new[] { value };
            return Driver.StartRoutine(this, methodName, (IEnumerator)method.Invoke(this, args));
        }

        public void StopCoroutine(string methodName) => Driver.StopRoutines(this, methodName);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal object waitingFor;
        internal float resumeAt;
        internal int yieldedInFrame;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        /// <summary>
        /// isPlaying stays true until Stop here, unlike Unity, where it turns false once a clip
        /// that does not loop ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (clip == null)
                return;
            isPlaying = true;
            Driver.Print("sound " + clip.name);
        }

        public void Stop() { isPlaying = false; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation = new Color[5];
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Camera.main is one fixed instance with no GameObject here; Unity finds an enabled camera
        /// tagged MainCamera or gives null.
        /// </summary>
        public static Camera main { get; } = new Camera();
        public Color backgroundColor;
    }
}
