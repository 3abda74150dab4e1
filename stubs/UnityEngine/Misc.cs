// Stand-in for the Unity engine (UnityEngine): plain holders (Animator, AudioSource, ParticleSystem, Renderer, Material, Light, ...), Input, RenderSettings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---- animation ----

    public struct AnimatorStateInfo
    {
    }

    // Keeps parameters.
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public float GetFloat(string name)
        {
            object v;
            return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f;
        }
    }

    // ---- audio ----

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    // Nothing sounds: Play (or PlayOneShot) plays for the clip's length (1 s by default), Play with loop until Stop.
    public class AudioSource : Behaviour
    {
        float playingUntil = -1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public bool isPlaying
        {
            get { return playingUntil >= 0f && (loop || Time.time < playingUntil); }
        }

        public void Play()
        {
            playingUntil = Time.time + (clip != null ? clip.length : 1f);
        }

        public void Stop()
        {
            playingUntil = -1f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            float until = Time.time + (clip != null ? clip.length : 1f);
            if (!isPlaying || (!loop && until > playingUntil))
                playingUntil = until;
        }
    }

    // ---- rendering holders ----

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    // Unity's Renderer: `material(s)` gives the renderer its own copies of the shared ones on first use.
    public class Renderer : Component
    {
        [SerializeField]
        Material[] shared = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { shared = new Material[] { value }; instanced = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; }
        }

        public Material material
        {
            get
            {
                Instance();
                return shared.Length > 0 ? shared[0] : null;
            }
            set { sharedMaterial = value; instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; instanced = true; }
        }

        void Instance()
        {
            if (instanced)
                return;
            instanced = true;
            for (int i = 0; i < shared.Length; i++)
            {
                if (shared[i] != null)
                {
                    Material m = new Material(shared[i]);
                    m.name = shared[i].name + " (Instance)";
                    shared[i] = m;
                }
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Projector : Behaviour
    {
        public Material material { get; set; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    // ---- particles ----

    // Plays and stops; children follow when withChildren (Unity's default).
    public class ParticleSystem : Component
    {
        bool playing;
        bool paused;

        public Color startColor { get; set; } = Color.white;

        public bool isPlaying
        {
            get { return playing && !paused; }
        }

        void Each(bool withChildren, Action<ParticleSystem> a)
        {
            ParticleSystem[] all = withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
            foreach (ParticleSystem p in all)
                a(p);
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            Each(withChildren, p => { p.playing = true; p.paused = false; });
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            Each(withChildren, p => { p.playing = false; p.paused = false; });
        }
    }

    // ---- device ----

    public static class Input
    {
        public static Vector3 acceleration { get; set; } = new Vector3(0f, 0f, -1f);
    }

    // Only the URL escaping the game uses.
    public class WWW
    {
        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        }
    }
}
