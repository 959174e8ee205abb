/*
 * Draws a polyline on a canvas by writing vertices directly to the CanvasRenderer every frame, in
 * the editor as well. Each pair of consecutive points becomes a four-vertex quad widened along
 * normals, with UVs running 0 to 1 across it. The quads are drawn with the given material and a
 * white texture.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(CanvasRenderer))]
public class UILineRenderer : MonoBehaviour {

    public Material material;
    public List<Vector2> points;

    public Color32 color = new Color32(255, 255, 255, 255);
    [Range(0.001f, 100)]
    public float width = 10;


    // Update is called once per frame
    public void Update()
    {
        var canvasRenderer = GetComponent<CanvasRenderer>();
        var vertices = new List<UIVertex>();

        var current = new UIVertex();
        current.color = color;

        //1～指定worldCoords個数分だけ線を引く
        for (int i = 0; i < points.Count - 1; i++)
        {
            //配列エラー回避
            var prev = i - 1 >= 0 ? (Vector2?)points[i - 1] : null;
            var worldCoords = points[i];
            var next = points[i + 1];
            var nextnext = i + 2 <= points.Count - 1 ? (Vector2?)points[i + 2] : null;

            // Fewer than two points yields no quads. The normal at a shared point comes from the
            // same three points for both segments that touch it, so neighbouring quads meet edge
            // to edge.
            var widthPrev = CalcNormal(prev, worldCoords, next);
            var widthNext = CalcNormal(worldCoords, next, nextnext);
            
            //左下
            current.position = worldCoords - widthPrev * width;
            current.uv0 = new Vector2(0f, 0f);
            vertices.Add(current);

            //右下
            current.position = next - widthNext * width;
            current.uv0 = new Vector2(1f, 0f);
            vertices.Add(current);

            //右上
            current.position = next + widthNext * width;
            current.uv0 = new Vector2(1f, 1f);
            vertices.Add(current);

            //左上
            current.position = worldCoords + widthPrev * width;
            current.uv0 = new Vector2(0f, 1f);
            vertices.Add(current);
        }
        canvasRenderer.SetVertices(vertices);
        canvasRenderer.SetMaterial(material, Texture2D.whiteTexture);
    }

    /// <summary>
    /// Adds the step from current back to prev and the step from next back to current, rotates the
    /// sum a quarter turn and normalizes it. At an end only one neighbour counts: prev null,
    /// current (0,0), next (10,0) gives (-10,0), rotated to (0,-10), so the result is (0,-1).
    /// </summary>
    private Vector2 CalcNormal(Vector2? prev, Vector2 current, Vector2? next)
    {
        var vector = Vector2.zero;

        if (prev != null)
        {
            vector += prev.Value - current;
        }
        if (next != null)
        {
            vector += current - next.Value;
        }

        vector = new Vector2(-vector.y, vector.x).normalized;

        return vector;
    }
}
