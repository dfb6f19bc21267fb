// Stand-in for what Unity draws and plays: nothing is rendered. Sprites, textures and clips are named
// placeholders; renderers keep their settings; the camera maps viewport and screen points to the world;
// animations run on the game clock for their length; audio sources print what they play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public static Sprite Create(string name) { return new Sprite { name = name }; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public static Texture2D Create(string name) { return new Texture2D { name = name }; }
    }

    [Serializable]
    public class Material : Object
    {
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Color color = Color.white;
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string property, Texture texture) { textures[property] = texture; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public Color startColor = Color.white;
        public Color endColor = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[4];
        public Color[] colors = new Color[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor = Color.black;
        public float orthographicSize = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // This works only for an orthographic camera that is not rotated, and it adds p.z to
            // the camera's z; Unity also handles rotation and perspective.
            return new Vector3(c.x + (p.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2f * orthographicSize, c.z + p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width, ((w.y - c.y) / (2f * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public string currentState;
        /// <summary>
        /// Only the state name is stored: nothing plays and no state machine runs, unlike Unity's
        /// Animator.
        /// </summary>
        public void Play(string stateName) { currentState = stateName; }
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Every clip lasts this fixed half second unless it is set, whereas in Unity a clip's
        /// length comes from its keyframes.
        /// </summary>
        public float length = 0.5f;
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public bool enabled;
        public float length { get { return clip.length; } }
    }

    // Plays named clips for their length on the game clock; a state with speed 0 holds still.
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public List<AnimationState> states = new List<AnimationState>();

        public void AddClip(AnimationClip newClip, string clipName)
        {
            newClip.name = clipName;
            states.Add(new AnimationState { name = clipName, clip = newClip });
            if (clip == null) clip = newClip;
        }

        public AnimationState this[string stateName] { get { return states.FirstOrDefault(s => s.name == stateName); } }

        public bool isPlaying { get { return states.Any(s => s.enabled); } }

        public bool IsPlaying(string stateName) { return this[stateName] != null && this[stateName].enabled; }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string stateName)
        {
            AnimationState state = this[stateName];
            if (state == null) return false;
            foreach (AnimationState s in states) s.enabled = false;
            if (state.time >= state.length) state.time = 0;
            state.enabled = true;
            return true;
        }

        /// <summary>
        /// The switch is instant, with no blending, unlike Unity, which fades the weights over
        /// time.
        /// </summary>
        public void CrossFade(string stateName) { Play(stateName); }

        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.enabled = false;
                s.time = 0;
            }
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (!enabled) return;
            foreach (AnimationState s in states.Where(s => s.enabled))
            {
                s.time += s.speed * deltaTime;
                // Each state stops once it reaches its end; no wrap mode is kept, so none loops,
                // unlike Unity, where a clip can loop.
                if (s.time >= s.length)
                {
                    s.time = s.length;
                    s.enabled = false;
                }
            }
        }

        public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
    }

    public class AudioClip : Object
    {
        public float length = 1f;
        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
    }

    // Prints each sound it plays that can be heard (volume above 0 and not muted).
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        private float remaining;

        public bool isPlaying { get { return remaining > 0; } }

        public void Play()
        {
            if (destroyed) return;
            remaining = clip == null ? 0 : (loop ? float.MaxValue : clip.length);
            if (clip != null && volume > 0 && !mute) Runtime.Print("audio", clip.name);
        }

        public void Stop() { remaining = 0; }

        internal override void EngineUpdate(float deltaTime) { remaining -= deltaTime; }
    }
}
