/*
 * A UI Image that reshapes its own quad according to its vertical position. Update requests new
 * geometry every frame, so OnPopulateMesh runs again as the image moves. Farther from the centre,
 * it scales the image down and pulls in the top corners (above the centre) or the bottom corners
 * (below it).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SlotSymbolImage : Image
{
    float _distortionAmount = 5;

    protected override void OnPopulateMesh(Mesh toFill)
    {
        base.OnPopulateMesh(toFill);

        var vertices = toFill.vertices.ToList();

        var reverseTop = rectTransform.localPosition.y > 0;

        // For example, at y = 80 the ratio is (80 - 30) / 100 = 0.5, so the scale becomes 0.975
        // and the offset 2.5, and the moved corners shift 1.25 inward and 2.5 vertically. Within
        // 30 units of the centre nothing changes; from 130 units on the effect is at full
        // strength.
        var movementRatio = Mathf.Clamp01((Mathf.Abs(rectTransform.localPosition.y) - 30) / 100f);
        rectTransform.localScale = Vector3.one * (1 - 0.05f * movementRatio);
        var offset = _distortionAmount * movementRatio;
        if (reverseTop)
        {
            MovePoint(vertices, 1, new Vector2(offset * 0.5f, -offset));
            MovePoint(vertices, 2, new Vector2(-offset * 0.5f, -offset));
        }
        else
        {
            MovePoint(vertices, 0, new Vector2(offset * 0.5f, offset));
            MovePoint(vertices, 3, new Vector2(-offset * 0.5f, offset));
        }
        toFill.vertices = vertices.ToArray();
    }

    private void Update()
    {
        UpdateGeometry();
    }

    /// <summary>
    /// Vector3 is a struct, so the corner is changed as a copy and then put back at the same index.
    /// </summary>
    private void MovePoint(List<Vector3> vertices, int index, Vector2 offset)
    {
        var point = vertices[index];
        point += new Vector3(offset.x, offset.y, 0);
        vertices.RemoveAt(index);
        vertices.Insert(index, point);
    }
}
