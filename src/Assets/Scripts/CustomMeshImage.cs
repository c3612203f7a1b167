/*
 * Draws an Image in the shape of CustomMesh instead of the generated quad. The base mesh is
 * discarded, then every vertex of CustomMesh is added with its position, first UV set and the
 * image color, joined by the indices of submesh 0; CustomMesh must be set and carry one UV per
 * vertex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class CustomMeshImage : Image
    {
        public Mesh CustomMesh;
        public float ScaleFactor;

        protected override void OnPopulateMesh(VertexHelper helper)
        {
            base.OnPopulateMesh(helper);

            List<int> meshMmeshIndices = new List<int>();

            int[] meshIndices = CustomMesh.GetIndices(0);
            foreach (int index in meshIndices)
            {
                meshMmeshIndices.Add(index);
            }
            List<UIVertex> vertices = new List<UIVertex>();
            for (int i = 0; i < CustomMesh.vertexCount; i++)
            {
                UIVertex item = new UIVertex();
                item.position = CustomMesh.vertices[i];
                item.uv0 = CustomMesh.uv[i];
                item.color = this.color;
                vertices.Add(item);
            }

            helper.Clear();
            helper.AddUIVertexStream(vertices, meshMmeshIndices);
            UIVertex vert = new UIVertex();
            // Each helper vertex is rewritten by index with the same position, color and UV,
            // matching the order they were added in.
            for (int i = 0; i < helper.currentVertCount; i++)
            {
                helper.PopulateUIVertex(ref vert, i);
                vert.position = CustomMesh.vertices[i];
                vert.color = this.color;
                vert.uv0 = CustomMesh.uv[i];
                helper.SetUIVertex(vert, i);
            }
        }
    }
}
