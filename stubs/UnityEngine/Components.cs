// Stand-in for the Unity engine's built-in components that the game's scripts touch: colliders,
// Rigidbody, CharacterController, Camera, Light, renderers, MeshFilter, GUIText, AudioSource,
// AudioListener, Animation, Animator, ParticleSystem and NavMeshAgent, with LayerMask, Collision,
// NavMeshPath and their enums. There is no physics, rendering, sound, navigation or animation
// engine: components keep their state, and a rigidbody moves by its velocity, slowed by its drag. Clips and particle systems that play keep time on the frame
// loop, so they end when their length passes, as scripts that wait for them expect; a clip that
// plays sends its AnimationEvents to the object's scripts as its time passes them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---------------------------------------------------------------- the clock

    /// <summary>
    /// Runs on the frame loop and moves the time of what plays: animation states and particle
    /// systems on game time, audio on real time. It lives on a hidden object made at the first
    /// Play and kept across scene loads.
    /// </summary>
    internal sealed class ComponentClock : MonoBehaviour
    {
        static ComponentClock s_Clock;

        internal static void Ensure()
        {
            if (s_Clock != null || Engine.BuildingPrefab) return;
            var go = new GameObject("ComponentClock");
            DontDestroyOnLoad(go);
            s_Clock = go.AddComponent<ComponentClock>();
        }

        void Update()
        {
            foreach (Animation a in FindObjectsOfType(typeof(Animation))) a.Tick(Time.deltaTime);
            foreach (ParticleSystem p in FindObjectsOfType(typeof(ParticleSystem))) p.Tick(Time.deltaTime);
            foreach (AudioSource s in FindObjectsOfType(typeof(AudioSource))) s.Tick(Time.unscaledDeltaTime);
        }
    }

    // ---------------------------------------------------------------- physics

    /// <summary>Layers by number: Unity's built-in ones and the project's own, as the game's scripts name them.</summary>
    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];
        static LayerMask()
        {
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water"; s_Names[5] = "UI";
            s_Names[8] = "MainMenu_2D"; s_Names[9] = "Lobby3DFocus"; s_Names[10] = "WoodManCam"; s_Names[11] = "BlackSmithCam";
        }

        public int value { get; set; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        /// <summary>-1 for a name that is no layer.</summary>
        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);
        }
        /// <summary>"" for a layer without a name.</summary>
        public static string LayerToName(int layer)
        {
            return layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>The world-space box around the collider; a plain collider is a point at its transform.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal static Vector3 AbsScale(Vector3 v, Vector3 s)
        {
            return new Vector3(Mathf.Abs(v.x * s.x), Mathf.Abs(v.y * s.y), Mathf.Abs(v.z * s.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        /// <summary>The box moved and scaled by the transform (rotation is not taken into account).</summary>
        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), AbsScale(size, transform.lossyScale)); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = AbsScale(Vector3.one, transform.lossyScale);
                float d = 2f * radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
                return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d));
            }
        }
    }

    public class CharacterController : Collider
    {
        /// <summary>Moves the transform by motion: there is nothing to collide with.</summary>
        public void Move(Vector3 motion) { transform.position += motion; }
    }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        bool m_Sleeping;

        /// <summary>Moves the body on each physics step (no gravity, no contacts).</summary>
        public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; m_Sleeping = false; } }
        /// <summary>Slows the body: each step keeps 1 - drag x step of its velocity.</summary>
        public float drag { get; set; }

        /// <summary>A physics step: the body moves by its velocity, which its drag slows.</summary>
        internal void Step(float dt)
        {
            if (m_Sleeping || dt <= 0f) return;
            m_Velocity *= Mathf.Max(0f, 1f - drag * dt);
            transform.position += m_Velocity * dt;
        }

        /// <summary>A force over one physics step (ForceMode.Force) on a body of mass 1: the velocity gains force x fixedDeltaTime.</summary>
        public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }

        public bool IsSleeping() { return m_Sleeping; }
        public void WakeUp() { m_Sleeping = false; }
        public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; }
    }

    /// <summary>What OnCollisionEnter receives: the collider that was hit.</summary>
    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    // ---------------------------------------------------------------- rendering

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        /// <summary>Unity's default near clip plane: rays from the screen start on it.</summary>
        const float NearClip = 0.3f;
        float m_Aspect;

        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture { get; set; }
        /// <summary>Width over height of what the camera draws into, unless set.</summary>
        public float aspect { get { return m_Aspect > 0f ? m_Aspect : PixelWidth / PixelHeight; } set { m_Aspect = value; } }

        float PixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float PixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                {
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // Half the height of the view at distance z in front of the camera.
        float HalfHeight(float z)
        {
            return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        /// <summary>(0,0) bottom left to (1,1) top right; z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(v.z);
            return new Vector3(0.5f + v.x / (2f * h * aspect), 0.5f + v.y / (2f * h), v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            var v = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * v;
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * PixelWidth, v.y * PixelHeight, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / PixelWidth, position.y / PixelHeight, position.z));
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, NearClip));
            return new Ray(origin, orthographic ? transform.forward : origin - transform.position);
        }
    }

    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }

        /// <summary>
        /// This renderer's own material: the first read copies the shared material (a blank one if
        /// there is none) and uses the copy from then on, so changes to it touch no other renderer.
        /// </summary>
        public Material material
        {
            get
            {
                Material shared = sharedMaterial;
                if (shared == null || !ReferenceEquals(shared.m_OwnedBy, this))
                {
                    var own = new Material(shared);
                    own.name = (shared == null ? "Default-Material" : shared.name) + " (Instance)";
                    own.m_OwnedBy = this;
                    sharedMaterial = own;
                }
                return sharedMaterial;
            }
            set
            {
                if (value != null) value.m_OwnedBy = this;
                sharedMaterial = value;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>Seconds a point of the trail lasts.</summary>
        public float time { get; set; } = 5f;
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        /// <summary>The mesh; reading it when there is none gives a new empty one.</summary>
        public Mesh mesh
        {
            get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public class GUIElement : Behaviour { }

    public class GUIText : GUIElement
    {
        public string text { get; set; }
    }

    // ---------------------------------------------------------------- sound

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        float m_Time, m_OneShotLeft;
        bool m_Playing, m_Paused;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        /// <summary>True from Play until Stop or Pause, or until the clip's length has passed when it does not loop.</summary>
        public bool isPlaying { get { return m_Playing || m_OneShotLeft > 0f; } }

        /// <summary>Starts the clip from the beginning, or goes on from where Pause left it.</summary>
        public void Play()
        {
            if (clip == null) return;
            if (!m_Paused) m_Time = 0f;
            m_Paused = false;
            m_Playing = true;
            ComponentClock.Ensure();
        }
        public void Stop() { m_Playing = m_Paused = false; m_Time = 0f; m_OneShotLeft = 0f; }
        public void Pause()
        {
            if (!m_Playing) return;
            m_Playing = false;
            m_Paused = true;
        }
        /// <summary>Plays clip once beside the source's own clip.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            m_OneShotLeft = Mathf.Max(m_OneShotLeft, clip.length);
            ComponentClock.Ensure();
        }

        internal void Tick(float dt)
        {
            if (m_OneShotLeft > 0f) m_OneShotLeft -= dt;
            if (!m_Playing) return;
            if (clip == null) { m_Playing = false; return; }
            m_Time += dt;
            if (m_Time < clip.length) return;
            if (loop) m_Time = clip.length > 0f ? m_Time % clip.length : 0f;
            else { m_Playing = false; m_Time = 0f; }
        }
    }

    // ---------------------------------------------------------------- animation

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    /// <summary>One clip's playback on an Animation: its time, speed and wrap mode, and whether it plays (enabled).</summary>
    public class AnimationState
    {
        // Above 0 while the state waits in its Animation's queue; lower numbers start first.
        internal int m_QueuedAt;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
            speed = 1f;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public string name { get; set; }
        /// <summary>Null for a state asked for by a name that no clip has.</summary>
        public AnimationClip clip { get; private set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }

        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }

        /// <summary>
        /// Moves time on by dt x speed. A clip that does not loop stops and rewinds when it passes
        /// its end (its start, played backwards); ClampForever holds the last frame and plays on.
        /// </summary>
        internal void Advance(float dt)
        {
            time += dt * speed;
            WrapMode mode = wrapMode == WrapMode.Default ? WrapMode.Once : wrapMode;
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong) return;
            if (speed >= 0f ? time < length : time > 0f) return;
            if (mode == WrapMode.ClampForever) time = Mathf.Clamp(time, 0f, length);
            else { enabled = false; time = 0f; }
        }
    }

    /// <summary>
    /// Legacy animation player. A state exists for each clip added (AddClip, or the default clip)
    /// and is made on demand for any other name asked for, without a clip and of length 0. Playing
    /// a state stops the others; there is no blending, so a cross-fade is a play. As a state's time
    /// passes an event of its clip (played forwards), the event's method is called on the object's
    /// scripts, once per pass: a looping (or ping-pong) clip's on each round.
    /// </summary>
    public class Animation : Behaviour
    {
        OwnedTable<AnimationState> m_States;
        int m_QueueCount;

        Dictionary<string, AnimationState> States { get { return OwnedTable<AnimationState>.Of(this, ref m_States, s => s.Copy()); } }

        /// <summary>The default clip, which Play() plays.</summary>
        public AnimationClip clip { get; set; }

        public bool isPlaying
        {
            get { foreach (var s in States.Values) if (s.enabled) return true; return false; }
        }

        public AnimationState this[string name] { get { return State(name); } }

        AnimationState State(string name)
        {
            AnimationState s;
            if (!States.TryGetValue(name, out s))
                States[name] = s = new AnimationState(name, clip != null && clip.name == name ? clip : null);
            return s;
        }

        public void AddClip(AnimationClip clip, string newName) { States[newName] = new AnimationState(newName, clip); }

        /// <summary>The clip of that name, or null when there is none.</summary>
        public AnimationClip GetClip(string name)
        {
            AnimationState s;
            if (States.TryGetValue(name, out s)) return s.clip;
            return clip != null && clip.name == name ? clip : null;
        }

        public bool IsPlaying(string name)
        {
            AnimationState s;
            return States.TryGetValue(name, out s) && s.enabled;
        }

        public bool Play() { return clip != null && Play(clip.name); }
        /// <summary>Plays the state from its current time (0 unless a script set it), stopping the others.</summary>
        public bool Play(string animation)
        {
            var s = State(animation);
            foreach (var o in States.Values)
            {
                if (o != s) { o.enabled = false; o.time = 0f; }
                o.m_QueuedAt = 0;
            }
            s.enabled = true;
            ComponentClock.Ensure();
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation); }

        /// <summary>Starts the state from 0 once every playing state has ended, or at once with PlayNow.</summary>
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            var s = State(animation);
            if (queue == QueueMode.PlayNow) { s.time = 0f; Play(animation); return s; }
            s.m_QueuedAt = ++m_QueueCount;
            ComponentClock.Ensure();
            return s;
        }
        public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
        {
            return PlayQueued(animation, queue, mode);
        }

        /// <summary>Stops and rewinds every state and empties the queue.</summary>
        public void Stop()
        {
            foreach (var s in States.Values) { s.enabled = false; s.time = 0f; s.m_QueuedAt = 0; }
        }

        /// <summary>Would pose the object at the states' current times; there are no poses here.</summary>
        public void Sample() { }

        internal void Tick(float dt)
        {
            bool playing = false;
            // An event's method may play another state, or ask for a new one.
            foreach (var s in new List<AnimationState>(States.Values))
            {
                if (!s.enabled) continue;
                float from = s.time;
                FireEvents(s, from, from + dt * s.speed);
                if (s.enabled && s.time == from) s.Advance(dt);
                playing |= s.enabled;
            }
            if (playing) return;
            AnimationState next = null;
            foreach (var s in States.Values)
                if (s.m_QueuedAt > 0 && (next == null || s.m_QueuedAt < next.m_QueuedAt)) next = s;
            if (next == null) return;
            next.m_QueuedAt = 0;
            next.time = 0f;
            next.enabled = true;
        }

        /// <summary>
        /// Sends the events of the state's clip whose time lies in (from, to] (at 0 too when the
        /// state starts from 0), in time order; a clip that does not loop stops at its end. Stops
        /// when a method stops the state or sets its time.
        /// </summary>
        void FireEvents(AnimationState s, float from, float to)
        {
            if (s.clip == null || to <= from) return;
            AnimationEvent[] events = s.clip.events;
            if (events.Length == 0) return;
            float length = s.clip.length;
            WrapMode mode = s.wrapMode == WrapMode.Default ? WrapMode.Once : s.wrapMode;
            bool loop = (mode == WrapMode.Loop || mode == WrapMode.PingPong) && length > 0f;
            if (!loop) to = Mathf.Min(to, length);
            var due = new List<KeyValuePair<float, AnimationEvent>>();
            for (int round = loop ? Mathf.FloorToInt(from / length) : 0; ; round++)
            {
                float start = round * length;
                if (round > 0 && start > to) break;
                foreach (AnimationEvent e in events)
                {
                    float at = start + e.time;
                    if ((at > from || (at == 0f && from == 0f)) && at <= to) due.Add(new KeyValuePair<float, AnimationEvent>(at, e));
                }
                if (!loop) break;
            }
            due.Sort((a, b) => a.Key.CompareTo(b.Key));
            foreach (var d in due)
            {
                s.time = d.Key;
                Send(d.Value);
                if (!s.enabled || s.time != d.Key) return;
            }
            s.time = from;
        }

        void Send(AnimationEvent e)
        {
            bool any = false;
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                var m = Engine.FindMethod(mb.GetType(), e.functionName, 1);
                object arg = null;
                if (m != null)
                {
                    Type t = m.GetParameters()[0].ParameterType;
                    arg = t == typeof(float) ? e.floatParameter : t == typeof(int) ? e.intParameter : t == typeof(string) ? e.stringParameter
                        : t == typeof(AnimationEvent) ? (object)e : e.objectReferenceParameter;
                }
                any |= Engine.Call(mb, e.functionName, arg, m != null);
            }
            if (!any && e.messageOptions == SendMessageOptions.RequireReceiver)
                Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + name + "' has no receiver!");
        }
    }

    /// <summary>Mecanim animator: its parameters are kept; there is no state machine to drive.</summary>
    public class Animator : Behaviour
    {
        OwnedTable<object> m_Params;
        Dictionary<string, object> Params { get { return OwnedTable<object>.Of(this, ref m_Params); } }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value) { Params[name] = value; }
        public bool GetBool(string name) { object v; return Params.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetInteger(string name, int value) { Params[name] = value; }
        public int GetInteger(string name) { object v; return Params.TryGetValue(name, out v) && v is int ? (int)v : 0; }
        public void SetFloat(string name, float value) { Params[name] = value; }
        public float GetFloat(string name) { object v; return Params.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
    }

    // ---------------------------------------------------------------- particles

    /// <summary>
    /// A particle system without particles: it keeps its playback time, which runs on game time
    /// while it plays. One that does not loop stops when its duration has passed. Play, Stop and
    /// Simulate act on the child systems too unless told not to, as in Unity.
    /// </summary>
    public class ParticleSystem : Component
    {
        bool m_Paused;

        public bool isPlaying { get; private set; }
        public float time { get; set; }
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play(bool withChildren = true)
        {
            foreach (var p in Family(withChildren))
            {
                if (p.isPlaying) continue;
                if (!p.m_Paused) p.time = 0f;
                p.m_Paused = false;
                p.isPlaying = true;
            }
            ComponentClock.Ensure();
        }
        public void Stop(bool withChildren = true)
        {
            foreach (var p in Family(withChildren)) { p.isPlaying = false; p.m_Paused = false; }
        }
        /// <summary>Moves the time on by t (from 0 when restart) and leaves the system paused there.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (var p in Family(withChildren))
            {
                if (restart) p.time = 0f;
                p.Step(t);
                p.isPlaying = false;
                p.m_Paused = true;
            }
        }

        void Step(float dt)
        {
            time += dt;
            if (loop) { if (duration > 0f) time = Mathf.Repeat(time, duration); }
            else if (time >= duration) { time = duration; isPlaying = false; }
        }
        internal void Tick(float dt) { if (isPlaying) Step(dt); }
    }

    // ---------------------------------------------------------------- navigation

    public sealed class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];
        public NavMeshPath() { }
        public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
    }

    public class NavMeshAgent : Behaviour
    {
        /// <summary>There is no navigation mesh, so the way is open: the path runs straight from the agent to the target. An inactive agent finds none.</summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            if (!isActiveAndEnabled) return false;
            path.m_Corners = new[] { transform.position, targetPosition };
            return true;
        }
    }
}

namespace UnityEngine
{
    /// <summary>What a ray hit; with no physics here, only a host or a UI camera fills it.</summary>
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }
}
