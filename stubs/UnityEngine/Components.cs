// Stand-in for Unity's built-in components: renderers, animation, sound, particles and 2D physics.
// They hold their values and draw or play nothing; an Animation clip plays for its length, an
// AudioSource's time runs while it plays, a Rigidbody2D moves by its velocity every fixed step.
// There is no gravity or contact solver: the host reports collisions (Host.Collide).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        Material ownMaterial;

        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material()); }
        }

        internal override void OnCloned()
        {
            if (ownMaterial != null)
            {
                ownMaterial = new Material { color = ownMaterial.color };
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; private set; }

        // The host's side: a clip of this name and length in seconds.
        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public sealed class AnimationState
    {
        public string name;
        public float time;
        public float length;
        public float speed = 1f;
        internal bool playing;
    }

    public sealed class Animation : Behaviour
    {
        public AnimationClip clip;
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { name = newName, length = clip.length };
            if (this.clip == null)
            {
                this.clip = clip;
            }
        }

        public AnimationState this[string name]
        {
            get { return states.TryGetValue(name, out AnimationState s) ? s : null; }
        }

        public bool isPlaying
        {
            get { return states.Values.Any(s => s.playing); }
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        // Plays from the state's time; other clips stop. Nothing plays on an inactive object.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null || !gameObject.activeInHierarchy)
            {
                return false;
            }
            foreach (AnimationState other in states.Values.Where(s => s != state))
            {
                other.playing = false;
            }
            state.playing = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values)
            {
                s.playing = false;
                s.time = 0;
            }
        }

        internal override void Tick(float deltaTime)
        {
            foreach (AnimationState s in states.Values.Where(s => s.playing && enabled))
            {
                s.time += deltaTime * s.speed;
                if (s.time >= s.length)
                {
                    s.playing = false;
                    s.time = 0;
                }
            }
        }

        internal override void OnCloned()
        {
            states = states.Values.ToDictionary(s => s.name, s => new AnimationState { name = s.name, length = s.length, speed = s.speed });
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Unity's Animator has no public list of triggers and feeds each trigger to its state
        /// machine. This stub only appends each name to triggers, repeats included.
        /// </summary>
        public List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        internal override void OnCloned()
        {
            triggers = new List<string>();
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float time;
        bool playing;
        bool paused;

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        public void Play()
        {
            playing = true;
            paused = false;
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            time = 0;
        }

        public void Pause()
        {
            paused = true;
        }

        public void UnPause()
        {
            paused = false;
        }

        // Sound runs on the real clock, whatever Time.timeScale is.
        internal override void Tick(float deltaTime)
        {
            if (!isPlaying || clip == null)
            {
                return;
            }
            time += Time.unscaledDeltaTime * pitch;
            if (time >= clip.length)
            {
                if (loop)
                {
                    time -= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }

    public class ParticleSystem : Component
    {
        internal bool emitting = true;

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emitting; }
                set { system.emitting = value; }
            }
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType;

        internal void Step(float deltaTime)
        {
            if (bodyType != RigidbodyType2D.Static)
            {
                transform.position = transform.position + (Vector3)(velocity * deltaTime);
            }
        }
    }

    public class Rigidbody : Component
    {
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
    }

    public class SpringJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float dampingRatio;
        public float frequency;
    }

    public class Collision2D
    {
        // The other object's collider, and the receiver's own.
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    /// <summary>
    /// Only two of Unity's nine TextAnchor values exist here, and they carry Unity's numbers.
    /// </summary>
    public enum TextAnchor
    {
        MiddleLeft = 3,
        MiddleCenter = 4,
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            // Gives null when the object has a plain Transform. Unity's Graphic requires a
            // RectTransform, so there it is never null.
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public float lineSpacing = 1f;
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
