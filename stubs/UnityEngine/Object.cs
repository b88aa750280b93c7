// Stand-in for the Unity engine: objects, components and the scene they live in. Only what the
// scripts call, plus what the host needs to build and run a scene.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Base of everything the engine owns; a destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        private bool destroyed;

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (IsNull(a) && IsNull(b));
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Destroys a GameObject with its children and components, or a single component;
        /// OnDestroy is sent first.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToArray())
                {
                    Destroy(child.gameObject);
                }

                foreach (var component in gameObject.Components.ToArray())
                {
                    Destroy(component);
                }

                gameObject.transform.parent?.children.Remove(gameObject.transform);
                GameObject.Scene.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.SendMessage("OnDestroy");
                component.gameObject.Components.Remove(component);
            }

            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).KeptOnLoad = true;
        }

        /// <summary>
        /// Every GameObject or component of type T on an active object.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.Scene.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.Prepend<Object>(o)).OfType<T>().ToArray();
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Every live GameObject, in creation order.
        /// </summary>
        internal static readonly List<GameObject> Scene = new List<GameObject>();

        internal readonly List<Component> Components = new List<Component>();

        internal bool KeptOnLoad;

        public GameObject(string name)
        {
            this.name = name;
            this.activeSelf = true;
            this.AddComponent<Transform>();
            Scene.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            this.activeSelf = value;
        }

        /// <summary>
        /// Adds a component; Awake is sent when the object is active. A RectTransform replaces
        /// the object's transform.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            if (component is Transform transform)
            {
                var old = this.transform;
                this.transform = transform;
                if (old != null)
                {
                    transform.parent = old.parent;
                    transform.position = old.position;
                    transform.rotation = old.rotation;
                    foreach (var child in old.children.ToArray())
                    {
                        child.parent = transform;
                    }

                    old.parent?.children.Remove(old);
                    this.Components.Remove(old);
                }
            }

            this.Components.Add(component);
            if (this.activeInHierarchy)
            {
                component.SendMessage("Awake");
            }

            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return this.Components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return this.gameObject.transform; }
        }

        /// <summary>
        /// The AudioSource beside this component.
        /// </summary>
        public AudioSource audio
        {
            get { return this.GetComponent<AudioSource>(); }
        }

        public T GetComponent<T>() where T : class
        {
            return this.gameObject.GetComponent<T>();
        }

        /// <summary>
        /// The first T on this object, else on its children depth first.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class
        {
            return this.GetComponent<T>() ?? this.transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Calls the method of that name, private or public, when the component has one.
        /// </summary>
        internal void SendMessage(string methodName)
        {
            var method = this.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly List<Routine> Routines = new List<Routine>();

        internal bool Started;

        /// <summary>
        /// Runs the routine to its first yield; the engine resumes it after each Update.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var running = new Routine { Owner = this, Body = routine };
            Routines.Add(running);
            running.Step();
        }

        /// <summary>
        /// Resumes each routine whose wait is over; one whose object is gone or inactive stops.
        /// </summary>
        internal static void RunCoroutines()
        {
            foreach (var routine in Routines.ToArray())
            {
                if (routine.Owner == null || !routine.Owner.gameObject.activeInHierarchy)
                {
                    Routines.Remove(routine);
                }
                else if ((routine.Wait -= Time.deltaTime) <= 0f)
                {
                    routine.Step();
                }
            }
        }

        private sealed class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public float Wait;

            public void Step()
            {
                if (!this.Body.MoveNext())
                {
                    Routines.Remove(this);
                    return;
                }

                this.Wait = (this.Body.Current as WaitForSeconds)?.Seconds ?? 0f;
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 localPosition;
        private Quaternion localRotation = Quaternion.identity;

        /// <summary>
        /// Setting the parent keeps the world pose; moving the parent moves its children.
        /// </summary>
        public Transform parent
        {
            get
            {
                return this.parentTransform;
            }

            set
            {
                var worldPosition = this.position;
                var worldRotation = this.rotation;
                this.parentTransform?.children.Remove(this);
                this.parentTransform = value;
                value?.children.Add(this);
                this.position = worldPosition;
                this.rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get { return this.parentTransform == null ? this.localPosition : this.parentTransform.position + (this.parentTransform.rotation * this.localPosition); }
            set { this.localPosition = this.parentTransform == null ? value : Quaternion.Inverse(this.parentTransform.rotation) * (value - this.parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return this.parentTransform == null ? this.localRotation : this.parentTransform.rotation * this.localRotation; }
            set { this.localRotation = this.parentTransform == null ? value : Quaternion.Inverse(this.parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return this.rotation.eulerAngles; }
            set { this.rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 forward
        {
            get { return this.rotation * new Vector3(0f, 0f, 1f); }
        }

        public Vector3 right
        {
            get { return this.rotation * new Vector3(1f, 0f, 0f); }
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect { get; set; }

        public Vector2 anchoredPosition { get; set; }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            this.Seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
