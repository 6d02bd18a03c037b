/*
 * Builds a flat disc mesh that matches the attached GFPolarGrid. It then gives this mesh to both
 * the MeshFilter and the MeshCollider. Awake creates one centre vertex and a ring of vertices
 * taken from grid coordinates, fans triangles from the centre, and sets UVs from the positions.
 */
using UnityEngine;

/*
* Class: DiscMeshGenerator
* Desc:  ディスクメッシュを作成するクラス
*/
[RequireComponent(typeof(MeshCollider))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(GFPolarGrid))]
public class DiscMeshGenerator : MonoBehaviour {
	private GFPolarGrid grid;	
	
	private void Awake() {
		grid = GetComponent<GFPolarGrid>();	

    
		MeshFilter meshFilter = GetComponent<MeshFilter> ();
		MeshCollider meshCol = GetComponent<MeshCollider> ();
    
		// メッシュ生成
		Mesh mesh = new Mesh();
		mesh.Clear ();	
    
		//Let's generate the mesh
		int len = grid.sectors * grid.smoothness;
		  
		//vertices	
		Vector3[] verts = new Vector3[len + 2];
		// Vertex 0 is the centre. Ring vertices fill slots 1..len, so for example 4 sectors with
		// smoothness 5 give 20 ring vertices and 22 in all.
		verts[0] = Vector3.zero;
		for(int i=1; i <= len; i++) {
			verts[i] = AssignVertex(i);		
		}
		// The extra copy of the first ring vertex closes the fan, so the last triangle (i = len)
		// can use i+1.
		verts[len+1] = verts[1];
    
		mesh.vertices = verts;		
    
		//triangles
		int[] tris = new int[len*3];
		int j = 0;
    
		for(int i=1; i <= len; i++) {
			// Each triangle is (centre, i+1, i). This winding order decides which side the normals
			// face.
			tris[j]  = 0;
			tris[j+1]  = i+1;
			tris[j+2]= i;
        
			j = j+3;        
		}
    
		mesh.triangles = tris;
          
		Vector2[] uv = new Vector2[verts.Length];      
		for (int i = 0; i < uv.Length; i++){
			// UVs copy the local x and y of each vertex.
			uv[i] = new Vector2 (verts[i].x, verts[i].y);        
		}      
		mesh.uv = uv;
		mesh.RecalculateNormals ();
		mesh.RecalculateBounds ();
		mesh.Optimize ();
           
		meshFilter.sharedMesh = mesh;
        
		// The collider shares the render mesh, so raycasts hit the disc's exact outline.
		meshCol.sharedMesh = mesh;		
	}
	
    private Vector3 AssignVertex(int i) {    
    	Vector3 vector;
    	if(grid.gridPlane == GridFramework.GridPlane.XY) {
			// The grid-coordinate component that grows with i steps by 1/smoothness, so i = len
			// reaches the sectors count.
			vector = new Vector3(grid.size.x/grid.radius,
			                     (float)i/grid.smoothness,
			                     0);
		} else if (grid.gridPlane == GridFramework.GridPlane.XZ) {
			vector = new Vector3(grid.size.x/grid.radius,
			                     0,
			                     (float)i/grid.smoothness);
		} else {
			// For the remaining plane, the first component comes from size.z instead of size.x.
			vector = new Vector3(0,
			                     (float)i/grid.smoothness,
			                     grid.size.z/grid.radius);
		}
		
		//we need local space coordinates
		return transform.InverseTransformPoint(grid.GridToWorld(vector));	
	}
	
}
