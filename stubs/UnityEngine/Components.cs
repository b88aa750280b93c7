// Stand-in for the Unity engine: the built-in components and assets the scripts use. Nothing is
// rendered or heard; each keeps the state that the scripts and the host read.
namespace UnityEngine
{
    using System;

    public class Camera : Behaviour
    {
        private const float FieldOfView = 60f;
        private const float Aspect = 16f / 9f;

        /// <summary>
        /// Perspective projection: x and y run 0..1 from the bottom-left of the view, z is the
        /// depth in front of the camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(this.transform.rotation) * (position - this.transform.position);
            var height = 2f * local.z * MathF.Tan(FieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(0.5f + (local.x / (height * Aspect)), 0.5f + (local.y / height), local.z);
        }
    }

    public class MeshRenderer : Component
    {
        public Bounds bounds { get; set; }
    }

    public class AudioClip : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool isPlaying { get; private set; }

        /// <summary>
        /// How many times Play was called, as a listener would count them.
        /// </summary>
        public int PlayCount { get; private set; }

        public void Play()
        {
            this.isPlaying = true;
            this.PlayCount++;
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; }

        public Color color { get; set; }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public RectTransform rectTransform
        {
            get { return (RectTransform)this.transform; }
        }

        /// <summary>
        /// The nearest Canvas on this object or above it.
        /// </summary>
        public Canvas canvas
        {
            get
            {
                for (var t = this.transform; t != null; t = t.parent)
                {
                    var found = t.GetComponent<Canvas>();
                    if (found != null)
                    {
                        return found;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Nothing is rendered, so the size is left as it is.
        /// </summary>
        public void SetNativeSize()
        {
        }
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture { get; set; }

        public void SetNativeSize()
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        /// <summary>
        /// Set by the host: whether the pointer is over a UI element.
        /// </summary>
        public bool PointerOverUi { get; set; }

        public bool IsPointerOverGameObject()
        {
            return this.PointerOverUi;
        }

        private void Awake()
        {
            current = this;
        }
    }
}
