// Engine stand-in: plain replacements for the Unity engine's renderers, materials, textures, colliders, camera and asset types so the client's scripts run without the engine (no drawing).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Draws nothing; keeps its materials, with per-renderer instances made on first use of material(s).
    public class Renderer : Component
    {
        private Material[] slots = new Material[0];
        private bool[] owned = new bool[0];

        public bool enabled { get; set; } = true;

        /// <summary>
        /// True whenever the renderer is enabled and its GameObject is active in the hierarchy,
        /// whereas Unity reports visibility from camera culling, which this stub never does.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return slots.Length > 0 ? slots[0] : null; }
            set { EnsureSlots(1); slots[0] = value; owned[0] = false; }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])slots.Clone(); }
            set { SetSlots(value, false); }
        }

        public Material material
        {
            get { return slots.Length > 0 ? Instance(0) : null; }
            set { EnsureSlots(1); slots[0] = value; owned[0] = true; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < slots.Length; i++) Instance(i);
                return (Material[])slots.Clone();
            }
            set { SetSlots(value, true); }
        }

        private Material Instance(int i)
        {
            if (!owned[i] && IsAlive(slots[i]))
            {
                var source = slots[i];
                slots[i] = new Material(source) { name = source.name + " (Instance)" };
                owned[i] = true;
            }
            return slots[i];
        }

        private void EnsureSlots(int count)
        {
            if (slots.Length >= count) return;
            Array.Resize(ref slots, count);
            Array.Resize(ref owned, count);
        }

        private void SetSlots(Material[] value, bool isOwned)
        {
            slots = value == null ? new Material[0] : (Material[])value.Clone();
            owned = new bool[slots.Length];
            for (int i = 0; i < owned.Length; i++) owned[i] = isOwned;
        }

        internal override void AfterCopy()
        {
            slots = (Material[])slots.Clone();
            owned = new bool[slots.Length];
        }
    }

    public class MeshRenderer : Renderer { }

    // Named shader; Find always gives one (cached by name).
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        internal Shader() { }

        /// <summary>
        /// An unknown name creates and caches a new Shader here, unlike Unity, where Find gives
        /// null for a shader it cannot locate.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!known.TryGetValue(name ?? "", out var shader))
            {
                shader = new Shader { name = name };
                known[name ?? ""] = shader;
            }
            return shader;
        }
    }

    // Named property bag (colours, floats, textures); a property exists once set here or on a source.
    public class Material : Object
    {
        private readonly Dictionary<string, object> properties;

        public Material(Shader shader)
        {
            this.shader = shader;
            properties = new Dictionary<string, object>();
        }

        public Material(Material source)
        {
            if (source is null) throw new ArgumentNullException(nameof(source));
            shader = source.shader;
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>
        /// Only properties set on this material or copied from a source count, since a new material
        /// starts with none; in Unity HasProperty reflects the properties its shader declares.
        /// </summary>
        public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }

        public void SetColor(string propertyName, Color value) { properties[propertyName] = value; }

        public Color GetColor(string propertyName) { return properties.TryGetValue(propertyName, out var v) && v is Color c ? c : default(Color); }

        public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }

        public float GetFloat(string propertyName) { return properties.TryGetValue(propertyName, out var v) && v is float f ? f : 0f; }

        public void SetTexture(string propertyName, Texture value) { properties[propertyName] = value; }

        public Texture GetTexture(string propertyName) { return properties.TryGetValue(propertyName, out var v) ? v as Texture : null; }

        internal override Object CopyAsset() { return new Material(this); }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }

        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        internal Texture2D() { }
    }

    public class Font : Object
    {
        public Font() { }

        public Font(string name) { this.name = name; }
    }

    public class AnimationClip : Object { }

    public class AudioClip : Object { }

    public class Collider : Component
    {
        /// <summary>
        /// A zero-size box at the transform position in this stub; Unity computes a collider's
        /// bounds from its actual shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    // World-space box: size scaled by lossyScale, centred on the transform position (plus centre).
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// Only the centre offset is rotated, so a rotated box keeps its unrotated scaled size
        /// here, whereas Unity's bounds enclose the rotated box along the world axes.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                var scale = transform.lossyScale;
                var s = Vector3.Scale(size, scale);
                var worldCenter = transform.position + transform.rotation * Vector3.Scale(center, scale);
                return new Bounds(worldCenter, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class Camera : Behaviour
    {
        // First enabled Camera on an active live GameObject tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.Live)
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy || !IsAlive(go)) continue;
                    foreach (var c in go.components)
                        if (c is Camera cam && IsAlive(cam) && cam.enabled) return cam;
                }
                return null;
            }
        }
    }
}
