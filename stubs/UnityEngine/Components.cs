// Stand-in for the Unity engine's built-in components that the game's scripts use: physics (Collider,
// BoxCollider, Rigidbody, Physics.Raycast), Animator, AudioSource, rendering (Renderer, Material,
// Mesh, Light, Camera), UI, pointer events and NavMeshAgent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true, isTrigger;

        internal virtual Vector3 Center => transform.position;
        internal virtual Vector3 HalfSize => Vector3.zero;

        internal bool Contains(Vector3 p)
        {
            Vector3 c = Center, h = HalfSize;
            return Math.Abs(p.x - c.x) <= h.x && Math.Abs(p.y - c.y) <= h.y && Math.Abs(p.z - c.z) <= h.z;
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 d = Center - other.Center, h = HalfSize + other.HalfSize;
            return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y && Math.Abs(d.z) <= h.z;
        }
    }

    /// <summary>Its box is scaled by its transform and kept axis-aligned.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;

        /// <summary>
        /// Unity turns a box collider with its object's rotation. Here only the centre follows the
        /// transform, and the box stays on the world axes.
        /// </summary>
        internal override Vector3 Center => transform.TransformPoint(center);

        internal override Vector3 HalfSize
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale) / 2;
                return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        /// <summary>The nearest collider box the ray meets within maxDistance; a box holding the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (Collider c in Host.Colliders())
            {
                if (c.Contains(ray.origin)) continue;
                Vector3 center = c.Center, half = c.HalfSize;
                float near = 0, far = best;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { center.x - half.x, center.y - half.y, center.z - half.z }, hi = { center.x + half.x, center.y + half.y, center.z + half.z };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i]) far = -1;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near > far) continue;
                best = near;
                hitInfo = new RaycastHit { collider = c, distance = near, point = ray.origin + ray.direction * near };
            }
            return hitInfo.collider != null;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        public bool IsName(string name) => state == name;
    }

    /// <summary>Stores parameters; the state is "Idle" until Play, since the controller is art.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "Idle";

        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };

        T Get<T>(string name) => parameters.TryGetValue(name, out object v) ? (T)v : default;
        /// <summary>
        /// This stub stores any parameter name. Unity warns about, and ignores, a parameter that
        /// the controller lacks.
        /// </summary>
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => Get<int>(name);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => Get<float>(name);
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// The length is zero unless set, so Play ends at once. In Unity the length comes from the
        /// clip's audio data and cannot be set.
        /// </summary>
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        double play_end = -1;

        /// <summary>Playing from Play() until the clip's length has passed.</summary>
        public bool isPlaying => clip != null && Host.now < play_end;

        public void Play() => play_end = Host.now + (clip == null ? 0 : clip.length);
        /// <summary>
        /// This stub plays nothing and leaves isPlaying unchanged, while Unity plays the clip
        /// alongside the source's own.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { }
    }

    public class Material : Object
    {
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material instance;

        public Material material => instance ?? (instance = new Material());
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Camera : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Sprite : Object { }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.AI
{
    /// <summary>While enabled, moves its transform straight to the destination at speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            // This stub always returns true. Unity can return false, and logs an error for an
            // agent that is not active on a NavMesh.
            return true;
        }

        internal override void Tick()
        {
            if (destination == null) return;
            Vector3 to = destination.Value - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = to.magnitude <= step ? destination.Value : transform.position + to.normalized * step;
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>GameButton names this namespace and uses nothing of it.</summary>
    internal static class Unused { }
}
