// Stand-in for Unity's camera, renderers, 2D physics and audio: plain state, moved on by Engine.Frame; nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Any enabled camera will do here; Unity's Camera.main takes only an enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }

        /// <summary>
        /// The camera is treated as orthographic and unrotated, and z passes through unchanged; in
        /// Unity, z is the distance in front of the camera, and perspective cameras are handled
        /// too.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float height = orthographicSize * 2, width = height * Screen.width / Screen.height;
            var center = transform.position;
            return new Vector3(center.x + (position.x / Screen.width - 0.5f) * width,
                center.y + (position.y / Screen.height - 0.5f) * height, position.z);
        }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        Material _material;

        public string sortingLayerName = "Default";
        public int sortingOrder;
        /// <summary>Width and height in world units at scale 1.</summary>
        public Vector2 size = Vector2.one;

        public Material material
        {
            get { return _material ?? (_material = new Material()); }
            set { _material = value; }
        }

        public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class ParticleSystem : Component
    {
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;

        /// <summary>
        /// Gravity is fixed at 9.81 downward per unit of gravityScale, and nothing collides; Unity
        /// takes gravity from Physics2D.gravity and resolves collisions.
        /// </summary>
        internal void Simulate(float deltaTime)
        {
            velocity = new Vector2(velocity.x, velocity.y - 9.81f * gravityScale * deltaTime);
            transform.position += (Vector3)velocity * deltaTime;
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Seconds; a blank placeholder clip lasts one second.</summary>
        public float length { get; internal set; } = 1;
    }

    public sealed class AudioSource : Behaviour
    {
        bool _paused;

        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public bool isPlaying { get; private set; }
        public float time { get; private set; }

        public void Play()
        {
            time = 0;
            _paused = false;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = _paused = false;
            time = 0;
        }

        public void Pause()
        {
            _paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = _paused;
            _paused = false;
        }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying || !enabled)
                return;
            time += deltaTime;
            if (time >= clip.length)
            {
                if (loop)
                    time %= clip.length;
                else
                    Stop();
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixer : Object
    {
        readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return _values.TryGetValue(name, out value); }
    }

    public sealed class AudioMixerGroup : Object
    {
    }
}
