// Stand-in for the game engine's built-in components and assets: audio, textures and sprites,
// renderers, camera, canvas, animator and 2D colliders. Nothing is drawn or heard: a source records
// the clips it starts (Engine.Played) and plays for the clip's length.
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };

        // PCM WAV: the length comes from the header's format and the data chunk's size.
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            int channels = BitConverter.ToInt16(wav, 22), rate = BitConverter.ToInt32(wav, 24), bits = BitConverter.ToInt16(wav, 34);
            int pos = 12, size = 0;
            while (pos + 8 <= wav.Length)
            {
                size = BitConverter.ToInt32(wav, pos + 4);
                if (System.Text.Encoding.ASCII.GetString(wav, pos, 4) == "data")
                    break;
                pos += 8 + size;
            }
            return Create(name, size / (channels * bits / 8), channels, rate, false);
        }
    }

    public class AudioSource : Behaviour
    {
        double startedAt = double.NegativeInfinity;
        double pausedAt = double.NaN;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying => clip != null && Time.unscaledTimeAsDouble < startedAt + clip.length;

        public void Play()
        {
            if (clip == null)
                return;
            startedAt = Time.unscaledTimeAsDouble;
            pausedAt = double.NaN;
            Engine.Played.Add(clip.name);
        }

        // A paused source keeps its place: UnPause plays on from there.
        public void Pause()
        {
            if (isPlaying)
                pausedAt = Time.unscaledTimeAsDouble - startedAt;
            startedAt = double.NegativeInfinity;
        }

        public void UnPause()
        {
            if (!double.IsNaN(pausedAt))
                startedAt = Time.unscaledTimeAsDouble - pausedAt;
            pausedAt = double.NaN;
        }

        public void Stop()
        {
            startedAt = double.NegativeInfinity;
            pausedAt = double.NaN;
        }

        /// <summary>
        /// Only records the clip's name and ignores volumeScale, while Unity plays the clip once
        /// alongside whatever the source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot != null)
                Engine.Played.Add(oneShot.name);
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture ? texture.name : "" };
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        // The size the renderer covers before the transform's scale.
        internal virtual Vector2 LocalSize => Vector2.zero;

        /// <summary>
        /// Centred on the transform's position with no pivot or rotation, while Unity's sprite
        /// bounds shift with the sprite's pivot and enclose the rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override Vector2 LocalSize => sprite ? new Vector2(sprite.rect.width, sprite.rect.height) * (1 / sprite.pixelsPerUnit) : Vector2.zero;
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object.</summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        /// <summary>
        /// Treats every camera as orthographic with no rotation, unlike Unity, which uses the
        /// camera's projection and rotation. On the default 1920×1080 screen with size 5, screen
        /// point (1920, 540) lands 0.5 × 2 × 5 × 1.778 ≈ 8.89 units right of the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                p.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z + position.z);
        }
    }

    public class Canvas : Behaviour
    {
        public int targetDisplay { get; set; }
    }

    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        // Without a shape of its own a collider covers its sprite, or one unit.
        internal virtual Vector2 LocalSize
        {
            get
            {
                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                return sr ? sr.LocalSize : new Vector2(1, 1);
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds(transform.position + new Vector3(offset.x * s.x, offset.y * s.y),
                    new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override Vector2 LocalSize => size;
    }

    public class PolygonCollider2D : Collider2D { }

    public class Rigidbody2D : Component { }
}
