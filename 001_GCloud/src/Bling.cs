/*
 * Moves the first child onto the eighth-from-last vertex whenever the mesh rebuilds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bling : BaseMeshEffect {
    public override void ModifyMesh(VertexHelper vh) {
        int count = vh.currentVertCount;
        if (count < 8) {
            return;
        }
        // With 12 vertices, this gives index 5.
        count -= 7;
        UIVertex vertex = new UIVertex();
        vh.PopulateUIVertex(ref vertex, count);
        (transform.GetChild(0) as RectTransform).anchoredPosition = vertex.position;
    }
}
