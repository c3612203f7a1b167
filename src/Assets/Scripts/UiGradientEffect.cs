/*
 * A UI mesh effect that colours a Graphic's vertices with a two-colour gradient along its vertical
 * or horizontal extent. ModifyMesh scans the vertex stream for the lowest and highest coordinate
 * on the chosen axis. It then rewrites each vertex colour by index, interpolating by the vertex's
 * relative position between those bounds. Animated property changes mark the vertices dirty so the
 * mesh is modified again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    [AddComponentMenu("UI/Effects/Gradient")]
    public class UiGradientEffect : BaseMeshEffect
    {
        [SerializeField] 
        private Color32 _startColor = Color.white;
        [SerializeField]
        private Color32 _endColor = Color.black;

        [SerializeField]
        public Type GradientType = Type.Vertical;

        /// <summary>
        /// Only the horizontal gradient reads Offset.
        /// </summary>
        [Range(-1.5f, 1.5f)]
        [SerializeField]
        public float Offset = 0f;

        protected override void OnDidApplyAnimationProperties()
        {
            base.OnDidApplyAnimationProperties();

            graphic.SetVerticesDirty();
        }

        public override void ModifyMesh(VertexHelper helper)
        {
            // Disabled effects and empty meshes are left untouched.
            if (!IsActive() || helper.currentVertCount == 0)
            {
                return;
            }

            List<UIVertex> vertices = new List<UIVertex>();
            // The stream is used only to find the bounds; colours are written back by vertex
            // index.
            helper.GetUIVertexStream(vertices);
            switch (GradientType)
            {
                case Type.Vertical:
                    {
                        float low = vertices[0].position.y;
                        float high = vertices[0].position.y;
                        for (int i = 1; i < vertices.Count; i++)
                        {
                            var y = vertices[i].position.y;
                            if (y > high)
                                high = y;
                            else if (y < low)
                                low = y;
                        }

                        float dist = high - low;

                        UIVertex vertex = new UIVertex();
                        for (int i = 0; i < helper.currentVertCount; i++)
                        {
                            helper.PopulateUIVertex(ref vertex, i);
                            // The bottom gets _endColor and the top gets _startColor. Example:
                            // with low 0 and high 100, a vertex at y 25 sits a quarter of the way
                            // from end toward start.
                            vertex.color = Color32.Lerp(_endColor, _startColor, (vertex.position.y - low) / dist);
                            helper.SetUIVertex(vertex, i);
                        }
                        break;
                    }
                case Type.Horizontal:
                    {
                        float low = vertices[0].position.x;
                        float high = vertices[0].position.x;
                        for (int i = 1; i < vertices.Count; i++)
                        {
                            var x = vertices[i].position.x;
                            if (x > high)
                                high = x;
                            else if (x < low)
                                low = x;
                        }

                        // The reciprocal of the width is stored and multiplied. Subtracting Offset
                        // shifts the gradient, and Color32.Lerp clamps t to 0..1. With Offset 0.5,
                        // the left half becomes solid start colour.
                        float dist = 1f / (high - low);

                        UIVertex vertex = new UIVertex();
                        for (int i = 0; i < helper.currentVertCount; i++)
                        {
                            helper.PopulateUIVertex(ref vertex, i);
                            vertex.color = Color32.Lerp(_startColor, _endColor, (vertex.position.x - low) * dist - Offset);
                            helper.SetUIVertex(vertex, i);
                        }
                        break;
                    }
            }
        }

        public enum Type
        {
            Vertical,
            Horizontal,
        }
    }
}
