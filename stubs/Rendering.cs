// Stand-in for the Unity engine's drawing types: data only, there is no renderer (meshes, materials, textures, particles, GUI labels are kept).
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off, On
    }
}

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Color[] colors = new Color[0];

        // No renderer, so no bounds are kept.
        public void RecalculateBounds() { }

        // Per vertex: the sum of its triangles' face normals (cross products), normalized.
        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[vertices.Length];
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
                Vector3 e1 = vertices[b] - vertices[a], e2 = vertices[c] - vertices[a];
                Vector3 f = new Vector3(e1.y * e2.z - e1.z * e2.y, e1.z * e2.x - e1.x * e2.z, e1.x * e2.y - e1.y * e2.x);
                n[a] += f;
                n[b] += f;
                n[c] += f;
            }
            for (int i = 0; i < n.Length; i++)
            {
                float m = n[i].magnitude;
                n[i] = m > 1e-12f ? n[i] / m : Vector3.zero;
            }
            normals = n;
        }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;

        public Mesh mesh { get => _mesh ??= new Mesh(); set => _mesh = value; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownsMaterial;
        public bool receiveShadows = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;

        // As in Unity: the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownsMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name + " (Instance)";
            color = source.color;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public void SetTexture(string propertyName, Texture value) => textures[propertyName] = value;
        public Texture GetTexture(string propertyName) => textures.TryGetValue(propertyName, out Texture t) ? t : null;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    // Pixels are row by row from the bottom row up, as in Unity.
    public class Texture2D : Texture
    {
        public Color[] pixels;

        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture rt = RenderTexture.active;
            // With no active RenderTexture this stub copies nothing, while Unity reads from the
            // screen instead.
            if (rt == null) return;
            int sx = (int)source.x, sy = (int)source.y;
            int w = Math.Min((int)source.width, Math.Min(rt.width - sx, width - destX));
            for (int y = 0; y < (int)source.height && sy + y < rt.height && destY + y < height; y++)
            {
                Array.Copy(rt.pixels, (sy + y) * rt.width + sx, pixels, (destY + y) * width + destX, Math.Max(0, w));
            }
        }

        /// <summary>
        /// Empty here, since every read uses the pixels array directly, while in Unity Apply
        /// uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // PNG rows go top-down.
                    Color c = pixels[(height - 1 - y) * width + x];
                    int o = (y * width + x) * 4;
                    data[o] = ToByte(c.r);
                    data[o + 1] = ToByte(c.g);
                    data[o + 2] = ToByte(c.b);
                    data[o + 3] = ToByte(c.a);
                }
            }
            using MemoryStream ms = new MemoryStream();
            new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }

        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public Color[] pixels;

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; pixels = new Color[width * height]; }
    }

    public class Camera : Component
    {
        public RenderTexture targetTexture;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

        // There is no renderer: Render only fills the target texture with the background colour.
        public void Render()
        {
            if (targetTexture != null) Array.Fill(targetTexture.pixels, backgroundColor);
        }
    }

    public class Light : Component
    {
        public float intensity = 1;
    }

    public class LineRenderer : Component
    {
        public Vector3[] positions = new Vector3[2];

        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, Math.Max(0, value)); }

        // As in Unity, sets the first positionCount positions only.
        public void SetPositions(Vector3[] newPositions) => Array.Copy(newPositions, positions, Math.Min(newPositions.Length, positions.Length));
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
        }

        // A view onto its system, so setting enabled on a copy writes through, as in Unity.
        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
        }

        public const int maxParticles = 1000;
        public bool emissionEnabled = true;
        public Particle[] particles = new Particle[0];

        public int particleCount => particles.Length;
        public EmissionModule emission => new EmissionModule { system = this };

        // Adds particles at the system's position; beyond maxParticles (Unity's default) they are dropped.
        public void Emit(int count)
        {
            int n = particles.Length, add = Math.Max(0, Math.Min(count, maxParticles - n));
            Array.Resize(ref particles, n + add);
            // Each particle sits at the system's position and never moves or expires here, unlike
            // Unity, which places particles by the shape module and removes them when their
            // lifetime ends.
            for (int i = n; i < n + add; i++) particles[i].position = transform.position;
        }

        public int GetParticles(Particle[] dest)
        {
            int n = Math.Min(dest.Length, particles.Length);
            Array.Copy(particles, dest, n);
            return n;
        }

        public void SetParticles(Particle[] src, int size)
        {
            particles = new Particle[Math.Max(0, Math.Min(size, src.Length))];
            Array.Copy(src, particles, particles.Length);
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        // The frame's labels; the host clears it each frame.
        internal static List<string> labels = new List<string>();

        /// <summary>
        /// Position and style are ignored: only the text is recorded, and nothing is drawn.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }
}
