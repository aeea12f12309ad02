// Stand-in for the Unity engine's built-in components: the camera's perspective projection, and
// rendering, audio, particle and light components that keep their values and draw or play
// nothing (a renderer and a sound device are not rebuilt).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        /// <summary>
        /// orthographicSize is kept, but the projection below is always perspective.
        /// </summary>
        public float orthographicSize = 5;

        /// <summary>The first active, enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            EngineLoop.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c is object && c.enabled);

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        float TanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 position) =>
            ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0));

        public Ray ViewportPointToRay(Vector3 position)
        {
            var local = new Vector3((position.x * 2 - 1) * TanHalf * Aspect, (position.y * 2 - 1) * TanHalf, 1);
            // The ray starts at the camera's position; the engine starts it on the near clip
            // plane.
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>Screen pixels, with z the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            return new Vector3((l.x / (z * TanHalf * Aspect) + 1) / 2 * Screen.width, (l.y / (z * TanHalf) + 1) / 2 * Screen.height, l.z);
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        bool ownMaterial;

        /// <summary>The first read gives this renderer its own copy, as in the engine.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterial is object)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;
        /// <summary>The last clip given to PlayOneShot, and how many were given.</summary>
        public AudioClip lastOneShot;
        public int oneShots;

        /// <summary>
        /// isPlaying stays true until Stop, however long the clip. In the engine it turns false
        /// once the clip ends, and it cannot be set from outside.
        /// </summary>
        public void Play() => isPlaying = clip is object;
        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip oneShot)
        {
            lastOneShot = oneShot;
            oneShots++;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
        /// <summary>Particles asked for so far.</summary>
        public int emitted;
        public void Emit(int count) => emitted += count;
        /// <summary>
        /// Play and Stop do nothing here, unlike the engine's, which start and stop emission.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1;
        public bool freezeRotation;
        /// <summary>Forces are kept, not simulated: there are no rigid-body dynamics here.</summary>
        public Vector3 force;
        public void AddForce(Vector3 f) => force += f;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.AI
{
    /// <summary>Plain navigation: drives straight at the destination at speed, facing it.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }
        public Vector3 velocity { get; private set; }

        /// <summary>
        /// Always returns true, whereas the engine's agent returns false when the destination
        /// request fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        bool stopped;

        /// <summary>Halts the agent until Resume; a new destination does not resume it.</summary>
        [Obsolete] public void Stop() => stopped = true;
        [Obsolete] public void Resume() => stopped = false;

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            return true;
        }

        void Update()
        {
            velocity = Vector3.zero;
            if (!hasPath || stopped)
            {
                return;
            }
            Vector3 to = destination - transform.position;
            if (to.magnitude <= Math.Max(stoppingDistance, 0.01f))
            {
                hasPath = false;
                return;
            }
            var flat = new Vector3(to.x, 0, to.z);
            if (flat.sqrMagnitude > 1e-6f)
            {
                transform.rotation = Quaternion.LookRotation(flat);
            }
            velocity = to.normalized * speed;
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }
    }

    public class NavMeshObstacle : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        event UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void RemoveListener(UnityAction call) => listeners -= call;
        public void RemoveAllListeners() => listeners = null;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>A click as the pointer gives it: refused when the button is hidden or not interactable.</summary>
        public bool Press()
        {
            if (!isActiveAndEnabled || !interactable)
            {
                return false;
            }
            onClick.Invoke();
            return true;
        }
    }

    public class Slider : Selectable
    {
        public float minValue, maxValue = 1;
        float current;
        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class Scrollbar : Selectable
    {
        public float value;
    }
}
