// Stand-in for the Unity engine (UnityEngine): renderers, materials, textures, colliders and
// raycasts, the camera, animation and audio. Nothing is drawn or heard: each keeps the plain state
// the code sets, and the camera and raycasts compute their geometry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int pixelWidth, pixelHeight;

        internal Texture() { }

        public int width => pixelWidth;
        public int height => pixelHeight;
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D(int width, int height, string name)
        {
            pixelWidth = width;
            pixelHeight = height;
            this.name = name;
        }
    }

    public sealed class Material : Object
    {
        internal Material() { }

        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        internal Material[] materialArray = { null };

        internal Renderer() { }

        public bool enabled { get; set; } = true;

        public Material material
        {
            get => materialArray[0];
            set => materialArray[0] = value;
        }

        /// <summary>
        /// Hands out the renderer's own array, unlike Unity, which returns a copy, so writes into
        /// this array change the renderer here.
        /// </summary>
        public Material[] materials => materialArray;
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        internal SkinnedMeshRenderer() { }
    }

    public class Collider : Component
    {
        internal Collider() { }

        public bool enabled { get; set; } = true;

        // Distance along the ray to this collider, or null when the ray misses it.
        internal virtual float? Hit(Ray ray) => null;
    }

    // A box of size and centre in its object's space, hit by rays through the object's transform.
    public sealed class BoxCollider : Collider
    {
        internal Vector3 center;
        internal Vector3 size = new Vector3(1, 1, 1);

        internal BoxCollider() { }

        internal override float? Hit(Ray ray)
        {
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 along = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { along.x, along.y, along.z };
            float[] min = { center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2 };
            float[] max = { center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return null;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || far < 0) return null;
            // A ray that starts inside the box hits it at distance 0, unlike Unity, whose raycasts
            // do not detect colliders containing the ray's origin.
            return Math.Max(near, 0);
        }
    }

    /// <summary>
    /// A mesh collider is never hit by a raycast in this stub, unlike Unity, which tests rays
    /// against its mesh.
    /// </summary>
    public sealed class MeshCollider : Collider
    {
        internal MeshCollider() { }
    }

    public struct RaycastHit
    {
        internal Collider hitCollider;
        internal Vector3 hitPoint;
        internal float hitDistance;

        public Collider collider => hitCollider;
        public Transform transform => hitCollider?.transform;
        public Vector3 point => hitPoint;
        public float distance => hitDistance;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) =>
            Raycast(new Ray(origin, direction), out hitInfo, distance);

        // The nearest enabled collider on an active object that the ray meets within the distance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default;
            float best = distance;
            bool found = false;
            foreach (GameObject o in Scene.objects.Where(o => !o.isAsset && o.activeInHierarchy).ToArray())
                foreach (Collider c in o.components.OfType<Collider>().Where(c => c.enabled))
                    if (c.Hit(ray) is float t && t <= best)
                    {
                        best = t;
                        found = true;
                        hitInfo = new RaycastHit { hitCollider = c, hitPoint = ray.origin + ray.direction * t, hitDistance = t };
                    }
            return found;
        }
    }

    public static class LayerMask
    {
        public static int NameToLayer(string layerName) => Host.Layers.TryGetValue(layerName, out int layer) ? layer : -1;
    }

    // A perspective camera (60 degrees high) at its transform, looking along its forward axis,
    // over the whole screen.
    public sealed class Camera : Behaviour
    {
        const float FieldOfView = 60f;

        internal Camera() { }

        /// <summary>
        /// Takes the first enabled camera on any active object, unlike Unity, which only returns a
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main =>
            Scene.objects.Where(o => !o.isAsset && o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<Camera>()).FirstOrDefault(c => c.enabled);

        public static Camera mainCamera => main;

        static float TanHalf => MathF.Tan(FieldOfView * Mathf.Deg2Rad / 2);
        static float Aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation).Turn(position - transform.position);
            float x = local.x / (local.z * TanHalf * Aspect), y = local.y / (local.z * TanHalf);
            return new Vector3((x + 1) * Screen.width / 2, (y + 1) * Screen.height / 2, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float x = position.x / Screen.width * 2 - 1, y = position.y / Screen.height * 2 - 1;
            Vector3 local = new Vector3(x * TanHalf * Aspect, y * TanHalf, 1);
            return new Ray(transform.position, transform.rotation.Turn(local));
        }
    }

    public sealed class AnimationClip : Object
    {
        internal AnimationClip() { }
    }

    public sealed class AnimationState
    {
        internal AnimationState() { }
    }

    // Which clip plays and which wait behind it; no pose is computed.
    public sealed class Animation : Behaviour
    {
        internal string playing;
        internal List<string> queued = new List<string>();

        internal Animation() { }

        /// <summary>
        /// Answers true for any name, unlike Unity, which returns false when no clip of that name
        /// can be played.
        /// </summary>
        public bool Play(string animation)
        {
            playing = animation;
            queued.Clear();
            return true;
        }

        public AnimationState PlayQueued(string animation)
        {
            queued.Add(animation);
            return new AnimationState();
        }

        public void CrossFade(string animation) => Play(animation);

        public bool IsPlaying(string name) => playing == name;

        // No clip time is kept, so there is nothing to take back to the start.
        public void Rewind(string name) { }

        public void Stop()
        {
            playing = null;
            queued.Clear();
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
    }

    // Which clip plays, whether it loops and from when; no sound is made.
    public sealed class AudioSource : Behaviour
    {
        internal bool isPlaying;

        internal AudioSource() { }

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float time { get; set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
