// A stand-in for the Unity engine: the built-in components, assets and attributes the game uses.
// Nothing is drawn and no sound is played; components hold their data for the game and the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        bool own;

        public bool enabled { get; set; } = true;

        // The renderer's own material, copied from the shared one on first use.
        public Material material
        {
            get
            {
                if (!own)
                    shared = shared is null ? new Material() : new Material(shared);
                own = true;
                return shared;
            }
            set
            {
                shared = value;
                own = true;
            }
        }

        internal void Unshare() { own = false; }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        internal Material() { }
        public Material(Material source) { colors = new Dictionary<string, Color>(source.colors); }

        public Color color { get { return colors.TryGetValue("_Color", out Color c) ? c : Color.white; } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
        public Vector2[] uv;
        public Color[] colors;
        public Vector3[] normals;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        internal Vector3 force;

        // Mass 1: the force, turned by the body's rotation, is applied at the next physics step.
        public void AddRelativeForce(Vector3 relativeForce) { force += transform.rotation * relativeForce; }
    }

    /// <summary>A circle in the x-y plane with a radius of half the larger world x or y scale.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class Collision
    {
        internal Collision(Transform transform) { this.transform = transform; }

        public Transform transform { get; private set; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main { get { return Engine.Live().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); } }

        /// <summary>
        /// Ignores the camera's rotation and always projects orthographically, unlike Unity, which
        /// uses the camera's full projection.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float height = 2 * orthographicSize, width = height * Screen.width / Screen.height;
            return new Vector3(d.x / width + 0.5f, d.y / height + 0.5f, d.z);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool mute;

        /// <summary>
        /// Plays nothing in this stub, unlike Unity, which plays the clip at the given world
        /// position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public class GUISkin : Object { }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum KeyCode { Escape, M, Alpha4, Alpha6, Alpha8 }

    public enum HideFlags { HideAndDontSave = 61 }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;

        public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { types = new[] { requiredComponent, requiredComponent2 }; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
