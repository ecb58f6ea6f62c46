// Stand-in for the Unity engine: the rendering side. Nothing is drawn; each part keeps what it was
// given so that a caller can read it back.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        /// <summary>
        /// Copies only the name and colour, while Unity's copy constructor takes every property of
        /// the source material.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public static class Resources
    {
        // Reads from the Resources folder beside the assembly; null when there is no such file.
        public static T Load<T>(string path) where T : Object, new()
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(file);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string found in Directory.GetFiles(folder, Path.GetFileName(file) + ".*"))
            {
                if (Path.GetExtension(found) != ".meta")
                {
                    // Gives a new T that carries only the name; the file's contents are never
                    // read, unlike Unity, which loads the asset itself.
                    return new T { name = Path.GetFileName(path) };
                }
            }
            return null;
        }
    }

    public static class GL
    {
        public const int LINES = 1;

        public struct Line
        {
            public Vector3 start;
            public Vector3 end;
            public Color color;
        }

        // host: the lines drawn since the last Host.Clear.
        public static readonly List<Line> lines = new List<Line>();

        private static Color sColor;
        private static Vector3? sStart;

        /// <summary>
        /// The mode is ignored: every two vertices become one line whatever Begin was given,
        /// whereas Unity's GL draws according to the mode.
        /// </summary>
        public static void Begin(int mode)
        {
            sStart = null;
        }

        public static void Color(Color c)
        {
            sColor = c;
        }

        public static void Vertex3(float x, float y, float z)
        {
            if (sStart == null)
            {
                sStart = new Vector3(x, y, z);
                return;
            }
            lines.Add(new Line { start = sStart.Value, end = new Vector3(x, y, z), color = sColor });
            sStart = null;
        }

        public static void End()
        {
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
        }

        /// <summary>
        /// Does nothing here, while Unity computes the normals from the triangles.
        /// </summary>
        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int lightmapIndex = -1;
        public Vector4 lightmapScaleOffset;
        public bool isPartOfStaticBatch { get; internal set; }

        private bool mInstanced;

        // The first read makes this renderer's own copy of the shared material.
        public Material material
        {
            get
            {
                if (!mInstanced && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    mInstanced = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        public Color startColor;
        public Color endColor;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient { color = color };
            }
        }

        // A view onto its system: what is written goes to the system.
        public struct MainModule
        {
            internal ParticleSystem mSystem;

            public MinMaxGradient startColor
            {
                get { return mSystem.mStartColor; }
                set { mSystem.mStartColor = value; }
            }
        }

        private MinMaxGradient mStartColor = Color.white;

        public bool isPlaying { get; private set; }

        public MainModule main
        {
            get { return new MainModule { mSystem = this }; }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class LightmapData
    {
        public Texture2D lightmapColor;
    }

    public enum LightmapsMode
    {
        NonDirectional = 0
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
        public static LightmapsMode lightmapsMode;
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Only flags each renderer under the root, while Unity also merges their meshes into
        /// combined ones.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot)
        {
            foreach (Renderer renderer in staticBatchRoot.GetComponentsInChildren<Renderer>())
            {
                renderer.isPartOfStaticBatch = true;
            }
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }
}
