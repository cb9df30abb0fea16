/*
 * Builds a flat grid mesh on the XZ plane with seaSize.x by seaSize.y vertices spaced unitLength
 * apart, one triangle pair per cell, UVs spread over the grid and up-facing normals. Start assigns
 * it to this object's MeshFilter, and pressing S rebuilds it. The shared vertex, UV, normal and
 * triangle lists are cleared by ResetData before each build, so CreateMeshs must call it before
 * CreateMesh. Awake also switches two cameras to render depth textures.
 */
using System.Collections.Generic;
using UnityEngine;

public class SquareMeshCreator : MonoBehaviour
{
    #region Definitions
    
	private enum PassType
	{
		calm	= 0,
		wave	= 1,
	};
   

    #endregion
	
	[SerializeField]
	float unitLength 		= 0.0003f;
    [SerializeField]
    Vector2 seaSize     = new Vector2(100, 100);

    #region private member

    Vector3 startPos;

    List<Vector3> vertices = new List<Vector3>();
    List<Vector2> uvs = new List<Vector2>();
    List<int> triangleNodes = new List<int>();
    List<Vector3> normals = new List<Vector3>();

    MeshFilter filter;

    #endregion

    #region Mono method

    void Awake()
    {
        GameObject.Find("Camera").GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        Global.camera.cameraComponent.depthTextureMode = DepthTextureMode.Depth;
    }

    void Start()
    {
        CreateMeshs();
    }

    #endregion

    #region UnType method

    private void CreateMeshs()
    {
        ResetData();
        
        // Requires a MeshFilter on the same GameObject.
        filter = gameObject.GetComponent<MeshFilter>();
        filter.mesh = CreateMesh();
    }

    void ResetData()
    {
        // The offset is fixed at 50 units whatever seaSize is; with the default 100 by 100 grid
        // and unitLength 0.0003 it starts at -0.015, so vertices span -0.015 to 0.0147.
        startPos = new Vector3(-unitLength * 50f, 0 , -unitLength * 50f);
        vertices.Clear();
        uvs.Clear();
        triangleNodes.Clear();
        normals.Clear();
    }

    Mesh CreateMesh()
    {
        Mesh mesh = new Mesh();

        Vector2 node = new Vector2();
        // Vertices are added column by column, so vertex (i, j) lands at index i * seaSize.y + j,
        // which AddTriangles relies on; for the default grid, (2, 3) is index 203.
        for(int i=0;i<seaSize.x;i++)
            for (int j = 0; j < seaSize.y; j++)
            {
                node.Set(i, j);
                AddVert(node);
                AddUVs(node);
                AddNormals();
            }

        // One fewer cell than vertices per axis: 99 by 99 cells by default, giving 19602 triangles
        // and 58806 indices.
        for (int i = 0; i < seaSize.x-1; i++)
            for (int j = 0; j < seaSize.y-1; j++)
            {
                node.Set(i, j);
                AddTriangles(node);
            }
            

        // Vertices are set before triangles because Unity checks triangle indices against the
        // current vertex count.
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangleNodes.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.normals = normals.ToArray();

        return mesh;
    }

    void AddVert(Vector2 node)
    {
        vertices.Add(startPos + new Vector3(node.x * unitLength, 0, node.y * unitLength));
    }
    void AddUVs(Vector2 node)
    {
        // UVs run from 0 to (n-1)/n, so the last row gets 0.99 on a 100-wide grid, not 1.
        uvs.Add(new Vector2(node.x / seaSize.x, node.y / seaSize.y));
    }

    void AddNormals()
    {
        normals.Add(Vector3.up);
    }
    /// <summary>
    /// 0,0  1,0
    /// 0,1  1,1
    /// </summary>
    /// <param name="node"></param>
    void AddTriangles(Vector2 node)
    {
        // With a = x * seaSize.y + y, the cell uses a, a+1, a+seaSize.y and a+seaSize.y+1; cell
        // (0,0) on a 100-high grid gives triangles (1, 100, 0) and (1, 101, 100).
        triangleNodes.Add((int)(node.x * seaSize.y + node.y + 1));
        triangleNodes.Add((int)((node.x + 1) * seaSize.y + (node.y)));
        triangleNodes.Add((int)(node.x * seaSize.y + node.y));

        triangleNodes.Add((int)(node.x * seaSize.y + node.y + 1));
        triangleNodes.Add((int)((node.x + 1) * seaSize.y + node.y+1));
        triangleNodes.Add((int)((node.x + 1) * seaSize.y + node.y));
        
    }

    #endregion

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            // Rebuilding replaces the filter's mesh, and the cleared lists make indices start
            // again at zero.
            CreateMeshs();
        }
    }
}
