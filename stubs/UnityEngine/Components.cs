// Stand-in for Unity's engine: 2D physics, rendering, camera, particle and audio components.
// Nothing is drawn and no sound is made; each keeps the state that the scripts read and set.

namespace UnityEngine
{
    public class Rigidbody2D : Component { }

    /// <summary>The engine's frame sends the trigger messages (Engine.Triggers).</summary>
    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    /// <summary>A blank placeholder for art.</summary>
    public class Sprite : Object { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5;
        public Color startColor = Color.white, endColor = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public int numPositions
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    /// <summary>An orthographic camera looking down the z axis.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 800, pixelHeight = 600;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => System.Array.Find(FindObjectsOfType<Camera>(), c => c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unit = 2 * orthographicSize / pixelHeight;
            Vector3 at = transform.position;
            return new Vector3(at.x + (screen.x - pixelWidth / 2f) * unit, at.y + (screen.y - pixelHeight / 2f) * unit, at.z + screen.z);
        }
    }

    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule { duration = 5 };
        public struct MainModule
        {
            public float duration;
        }
    }

    public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>A made clip holds its data at once.</summary>
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;

        /// <summary>A silent clip of lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { length = (float)lengthSamples / frequency };
    }

    /// <summary>Plays on the frame clock: a clip that doesn't loop stops at its length, a looping one wraps round.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float playedAt = -1;

        public void Play() => playedAt = Time.time;
        public void Stop() => playedAt = -1;
        public bool isPlaying => playedAt >= 0 && clip != null && (loop || Time.time - playedAt < clip.length);
        public float time => isPlaying ? (Time.time - playedAt) % clip.length : 0;
    }
}
