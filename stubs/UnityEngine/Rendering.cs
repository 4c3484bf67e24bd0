// Stand-in for Unity's rendering types (UnityEngine): Renderer, MeshRenderer, LineRenderer, Material, Texture, Texture2D, and UnityEngine.Rendering.ShadowCastingMode. Nothing is drawn: they keep their values.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Only Off and On exist here; Unity's ShadowCastingMode also has TwoSided and ShadowsOnly, so
    /// code that uses those does not compile against this stub.
    /// </summary>
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
    public class Texture : Object { }

    // A blank placeholder texture (there are no image files).
    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored here. Unity's Texture2D allocates a texture of that size,
        /// but this one holds no size and no pixels.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0f; }
        public void SetTexture(string property, Texture value) { textures[property] = value; }
        public Texture GetTexture(string property) { Texture v; return textures.TryGetValue(property, out v) ? v : null; }
    }

    public class Renderer : Component
    {
        [NonSerialized] Material instance; // not copied by Instantiate: a clone makes its own
        public bool enabled = true;
        public Material sharedMaterial;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        // This renderer's own copy of the shared material, made on first use.
        public Material material
        {
            get
            {
                if (instance == null)
                {
                    instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    instance.name = (sharedMaterial != null ? sharedMaterial.name : "Default-Material") + " (Instance)";
                    sharedMaterial = instance;
                }
                return instance;
            }
            set { instance = value; sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> positions = new List<Vector3>();
        public float startWidth = 1f, endWidth = 1f;

        public int positionCount
        {
            get { return positions.Count; }
            set
            {
                while (positions.Count > value) positions.RemoveAt(positions.Count - 1);
                while (positions.Count < value) positions.Add(Vector3.zero);
            }
        }

        public void SetVertexCount(int count) { positionCount = count; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }

        // Out-of-range indices are ignored.
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < positions.Count) positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return positions[index]; }
    }
}
