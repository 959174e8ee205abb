/*
 * A UI Graphic whose mesh is rebuilt by clearing the vertex helper and adding three green vertices
 * at (-50,100), (50,100) and (0,200) in local space.
 */
using UnityEngine;
using UnityEngine.UI;
public class Test : Graphic {

	protected override void OnPopulateMesh(VertexHelper vh){
	
		vh.Clear();

        var vert1 = UIVertex.simpleVert;
        vert1.position = new Vector3(-50, 100);
        vert1.color = Color.green;
        vh.AddVert(vert1);


        var vert2 = UIVertex.simpleVert;
        vert2.position = new Vector3(50, 100);
        vert2.color = Color.green;
        vh.AddVert(vert2);


        var vert3 = UIVertex.simpleVert;
        vert3.position = new Vector3(0, 200);
        vert3.color = Color.green;
        vh.AddVert(vert3);
    }
}
