// Stand-in for UnityEngine (Renderer, SpriteRenderer, MeshRenderer, MeshFilter, Mesh, LineRenderer, TextMesh, Material,
// MaterialPropertyBlock, Texture, Sprite, Gizmos): hold their values and draw nothing.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int height { get; set; } = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.height = height; }
    }

    /// <summary>Missing art is a blank sprite (100x100 pixels).</summary>
    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;
        private Rect m_Rect = new Rect(0, 0, 100, 100);

        private Sprite() { }
        /// <summary>
        /// The pivot argument is dropped, whereas Unity keeps it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { m_Texture = texture, m_Rect = rect };
        public Texture2D texture => m_Texture ??= new Texture2D((int)m_Rect.width, (int)m_Rect.height);
    }

    public class Material : Object
    {
        private Material() { }
        public Vector2 mainTextureOffset { get; set; }
    }

    public sealed class MaterialPropertyBlock
    {
        /// <summary>
        /// The value is dropped, so nothing can be read back, whereas Unity's block stores it.
        /// </summary>
        public void SetVector(string name, Vector4 value) { }
    }

    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private int m_SortingOrder;
        private string m_SortingLayerName = "Default";
        private Material[] m_Materials = new Material[0];

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
        /// <summary>
        /// The getter copies the array but returns the same Material objects, whereas Unity's
        /// renderer.materials gives per-renderer instances of the materials.
        /// </summary>
        public Material[] materials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])value.Clone(); }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Color m_Color = Color.white;
        private Vector2 m_Size = Vector2.one;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        /// <summary>Drawn size (the Sliced/Tiled draw modes' size), kept as set.</summary>
        public Vector2 size { get => m_Size; set => m_Size = value; }
    }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;
        public Mesh mesh { get => m_Mesh ??= new Mesh(); set => m_Mesh = value; }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];
        [Obsolete] public void SetColors(Color start, Color end) { }
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < positions.Length && i < m_Positions.Length; i++)
            {
                m_Positions[i] = positions[i];
            }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
