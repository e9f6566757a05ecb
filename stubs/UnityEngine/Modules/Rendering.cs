// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer, TrailRenderer, Material, Shader, Mesh and
// QualitySettings: the state the code reads and writes (materials and their colours, textures and offsets,
// mesh UVs, shader LODs, quality level); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public int maximumLOD = -1;

        public static int globalMaximumLOD { get; set; } = -1;

        // Shaders are part of the player build; one object per name, made on first look-up.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader))
            {
                shader = new Shader { name = name };
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset = Vector2.zero;
        public Vector2 mainTextureScale = Vector2.one;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }
    }

    // Only the first UV channel (uv) is kept; the other channels read as empty.
    public class Mesh : Object
    {
        public Vector2[] uv = new Vector2[0];

        public void GetUVs(int channel, List<Vector2> uvs)
        {
            uvs.Clear();
            if (channel == 0)
            {
                uvs.AddRange(uv);
            }
        }

        public void SetUVs(int channel, List<Vector2> uvs)
        {
            if (channel == 0)
            {
                uv = uvs.ToArray();
            }
        }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        public bool enabled = true;

        // This renderer's own material copies by slot (not copied by Instantiate).
        readonly Dictionary<int, Material> instances = new Dictionary<int, Material>();

        internal override bool IsEnabled
        {
            get { return enabled; }
        }

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set
            {
                if (sharedMaterials.Length == 0)
                {
                    sharedMaterials = new Material[1];
                }
                sharedMaterials[0] = value;
            }
        }

        // Reading material (or materials) gives this renderer its own copies of its shared materials, as
        // Unity does; a renderer with no material gets a new default one.
        public Material material
        {
            get
            {
                if (sharedMaterials.Length == 0)
                {
                    sharedMaterials = new Material[] { null };
                }
                return materials[0];
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < sharedMaterials.Length; i++)
                {
                    Material own;
                    if (sharedMaterials[i] == null || !instances.TryGetValue(i, out own) || !ReferenceEquals(own, sharedMaterials[i]))
                    {
                        Material source = sharedMaterials[i];
                        own = source == null ? new Material() : new Material(source) { name = source.name + " (Instance)" };
                        instances[i] = own;
                        sharedMaterials[i] = own;
                    }
                }
                return (Material[])sharedMaterials.Clone();
            }
            set { sharedMaterials = (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class TrailRenderer : Renderer
    {
    }

    public static class QualitySettings
    {
        static int level = 2;

        public static string[] names { get; } = { "Low", "Medium", "High" };
        public static int vSyncCount { get; set; } = 1;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.HardOnly;
        public static ShadowResolution shadowResolution { get; set; } = ShadowResolution.Medium;
        public static ShadowProjection shadowProjection { get; set; } = ShadowProjection.StableFit;
        public static int shadowCascades { get; set; } = 1;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }
}
