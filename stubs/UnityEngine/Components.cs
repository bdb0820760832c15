// Stand-in for the Unity engine's built-in components and assets (colliders, rigidbody, camera,
// audio, animation, particles, textures, sprites) and for the networking, scene and mixer types the
// scripts use. Not Unity: they keep state only, nothing is drawn or heard; web requests are real HTTP.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using StandIn;

namespace UnityEngine
{
    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
    }

    public class Rigidbody : Component
    {
        internal Vector3 force, torque;
        public void AddForce(Vector3 force) { this.force = this.force + force; }
        public void AddTorque(Vector3 torque) { this.torque = this.torque + torque; }
    }

    public struct Ray
    {
        internal Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Engine.Raycast(ray, out hitInfo); }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return Engine.MainCamera(); } }

        /// <summary>A ray from the camera through a point of the 1920x1080 screen, with a 60 degree view.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(30.0 * Math.PI / 180.0), half = StandIn.Screen.Height / 2f;
            Vector3 local = new Vector3((pos.x - StandIn.Screen.Width / 2f) / half * tan, (pos.y - half) / half * tan, 1f);
            return new Ray { origin = transform.position, direction = Vector3.Normalize(Quaternion.Rotate(transform.rotation, local)) };
        }
    }

    public class Canvas : Behaviour
    {
        /// <summary>
        /// The body is empty, so no layout is rebuilt, unlike Unity, which updates every canvas
        /// here.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    public class AudioBehaviour : Behaviour { }

    public class AudioSource : AudioBehaviour
    {
        internal bool playing, paused;
        internal AudioClip lastOneShot;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float time { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = paused = false; }
        public void Pause() { paused = playing; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
    }

    /// <summary>A placeholder sound: a name and a length, no samples.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; }
    }

    /// <summary>A placeholder image: a name only.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AnimationClip : Object
    {
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; }
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        internal string playing;
        public void AddClip(AnimationClip clip, string newName) { clips[newName] = clip; }
        public AnimationClip GetClip(string name) { return clips.TryGetValue(name, out AnimationClip clip) ? clip : null; }
        public bool Play() { playing = "default"; return true; }
        public void Stop() { playing = null; }

        public bool Play(string animation)
        {
            if (!clips.ContainsKey(animation))
            {
                Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            playing = animation;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        internal int emitted;
        public void Emit(int count) { emitted += count; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        internal byte[] data = new byte[0];
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    /// <summary>A download over real HTTP that a coroutine can wait for.</summary>
    public class WWW
    {
        internal bool done;

        public WWW(string url)
        {
            System.Threading.Tasks.Task<byte[]> task = Networking.UnityWebRequest.http.GetByteArrayAsync(url);
            Engine.AddRequest(task, () =>
            {
                if (task.IsCompletedSuccessfully) texture.data = task.Result;
                done = true;
            });
        }

        public Texture2D texture { get; } = new Texture2D();
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        /// <summary>
        /// This always returns true and stores any name, unlike Unity, which returns false for a
        /// parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
    }

    public class AudioMixerGroup : Object
    {
        /// <summary>
        /// Each group gets a mixer of its own, unlike Unity, where all of a mixer's groups share
        /// that one mixer.
        /// </summary>
        public AudioMixer audioMixer { get; } = new AudioMixer();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }

        /// <summary>Loads at the end of the frame; a name without a registered builder is an error then.</summary>
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = string.Empty;
    }

    /// <summary>A request over real HTTP; isError means that no answer came, not an HTTP error code.</summary>
    public class UnityWebRequest
    {
        /// <summary>
        /// Every request times out after 15 seconds, unlike Unity's UnityWebRequest, whose default
        /// timeout of 0 means it waits without limit.
        /// </summary>
        internal static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly HttpRequestMessage message;

        UnityWebRequest(HttpRequestMessage message) { this.message = message; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Get, uri)); }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(formData.fields) });
        }

        public bool isError { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public AsyncOperation Send()
        {
            AsyncOperation operation = new AsyncOperation();
            System.Threading.Tasks.Task<byte[]> task = Fetch();
            Engine.AddRequest(task, () =>
            {
                if (task.IsCompletedSuccessfully) downloadHandler.text = Encoding.UTF8.GetString(task.Result);
                else
                {
                    isError = true;
                    error = task.Exception?.GetBaseException().Message ?? "Request timeout";
                }
                operation.done = true;
            });
            return operation;
        }

        async System.Threading.Tasks.Task<byte[]> Fetch()
        {
            using (HttpResponseMessage response = await http.SendAsync(message))
            {
                return await response.Content.ReadAsByteArrayAsync();
            }
        }
    }
}
