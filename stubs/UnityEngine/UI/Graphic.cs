// Stand-in for Unity's UI graphics (UnityEngine.UI and EventSystems.UIBehaviour): they hold the
// values the game sets and read (colour, sprite, text, material). Nothing is drawn, but the mesh
// hooks run as in Unity: UpdateGeometry builds the quad of the rect, lets the graphic's
// OnPopulateMesh overrides and the mesh effects on its object change it, and hands it on.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;
        private Material _material;
        private Color _color = Color.white;

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        /// <summary>When none is set, the shared default UI material (as in Unity).</summary>
        public virtual Material material
        {
            get
            {
                if (_material != null)
                {
                    return _material;
                }
                if (s_DefaultMaterial == null)
                {
                    s_DefaultMaterial = new Material((Shader)null) { name = "Default UI Material" };
                }
                return s_DefaultMaterial;
            }
            set { _material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>
        /// Unity rebuilds a dirty mesh before drawing it; nothing is drawn here, so nothing waits
        /// for it. UpdateGeometry builds the mesh at once.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
        }

        protected virtual void UpdateGeometry()
        {
            var helper = new VertexHelper();
            OnPopulateMesh(helper);
            foreach (var effect in GetComponents<BaseMeshEffect>())
            {
                effect.ModifyMesh(helper);
            }
            var mesh = new Mesh();
            helper.FillMesh(mesh);
            OnPopulateMesh(mesh);
        }

        /// <summary>The quad of the rect in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform != null ? rectTransform.rect : new Rect(0, 0, 0, 0);
            vh.Clear();
            vh.AddVert(new Vector3(r.x, r.y), color, new Vector2(0, 0));
            vh.AddVert(new Vector3(r.x, r.y + r.height), color, new Vector2(0, 1));
            vh.AddVert(new Vector3(r.x + r.width, r.y + r.height), color, new Vector2(1, 1));
            vh.AddVert(new Vector3(r.x + r.width, r.y), color, new Vector2(1, 0));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>Unity's older hook: receives the finished mesh.</summary>
        protected virtual void OnPopulateMesh(Mesh m)
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private Sprite _overrideSprite;

        public Sprite sprite { get; set; }

        /// <summary>Shown in place of sprite while set.</summary>
        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : sprite; }
            set { _overrideSprite = value; }
        }

        public bool preserveAspect { get; set; }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public virtual void SetNativeSize()
        {
            var shown = overrideSprite;
            if (shown != null && rectTransform != null)
            {
                rectTransform.sizeDelta = new Vector2(shown.rect.width, shown.rect.height);
            }
        }
    }

    public class Text : MaskableGraphic
    {
        private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public Font font { get; set; }

        public TextAnchor alignment { get; set; }

        public int fontSize { get; set; }

        public bool resizeTextForBestFit { get; set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
    }

    /// <summary>The vertices and triangles of a graphic's mesh while it is built.</summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> _vertices = new List<UIVertex>();
        private readonly List<int> _indices = new List<int>();

        public int currentVertCount
        {
            get { return _vertices.Count; }
        }

        public void Clear()
        {
            _vertices.Clear();
            _indices.Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            _vertices.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            _indices.Add(idx0);
            _indices.Add(idx1);
            _indices.Add(idx2);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = _vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            _vertices[i] = vertex;
        }

        /// <summary>Adds the vertices and the triangles that index them.</summary>
        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            int start = _vertices.Count;
            _vertices.AddRange(verts);
            foreach (var index in indices)
            {
                _indices.Add(start + index);
            }
        }

        /// <summary>One vertex per triangle corner, in triangle order.</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (var index in _indices)
            {
                stream.Add(_vertices[index]);
            }
        }

        public void FillMesh(Mesh mesh)
        {
            var vertices = new Vector3[_vertices.Count];
            var uv = new Vector2[_vertices.Count];
            for (int i = 0; i < _vertices.Count; i++)
            {
                vertices[i] = _vertices[i].position;
                uv[i] = _vertices[i].uv0;
            }
            mesh.vertices = vertices;
            mesh.uv = uv;
            mesh.m_Indices = _indices.ToArray();
        }
    }

    /// <summary>A component that changes the mesh of the graphic on its object.</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        public abstract void ModifyMesh(VertexHelper vh);

        protected virtual void OnDidApplyAnimationProperties()
        {
        }
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; }

        /// <summary>The shadow would only be drawn; the mesh is left as it is.</summary>
        public override void ModifyMesh(VertexHelper vh)
        {
        }
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; }
    }
}
