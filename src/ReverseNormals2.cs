/*
 * Turns the mesh inside out at start: every normal is negated and the first two indices of each
 * triangle in every submesh are swapped, reversing the winding. The result becomes the
 * MeshCollider's mesh, so collisions use the inner faces.
 */
using UnityEngine;

//法線反転メッシュによるメッシュコライダー
//Scaleの属性を持っちゃうと大きさは別途修正しないにいけない

public class ReverseNormals2 : MonoBehaviour
{

    void Start()
    {
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (filter != null)
        {
            // MeshFilter.mesh returns this object's own instance, so the shared asset stays
            // untouched.
            Mesh mesh = filter.mesh;
            Vector3[] normals = mesh.normals;
            for (var i = 0; i < normals.Length; i++)
            {
                normals[i] = -normals[i];
            }
            mesh.normals = normals;

            for (var m = 0; m < mesh.subMeshCount; m++)
            {
                int[] triangles = mesh.GetTriangles(m);
                for (var i = 0; i < triangles.Length; i += 3)
                {
                    var temp = triangles[i + 0];
                    triangles[i + 0] = triangles[i + 1];
                    triangles[i + 1] = temp;
                }
                mesh.SetTriangles(triangles, m);
            }
        }
        GetComponent<MeshCollider>().sharedMesh = filter.mesh;
    }

}
