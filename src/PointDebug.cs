/*
 * While the mouse is held on this object, each frame raycasts the cursor against its collider.
 * Gizmos then draw the hit point in green and the grid-aligned version of it in red.
 */
using UnityEngine;

/*
* Class: PointDebug
* Desc:  ポイントデバッグクラス
*/
[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(GFGrid))]
public class PointDebug : MonoBehaviour {
    /// <summary>
    /// Scale passed to AlignVector3. It changes how the red point is aligned.
    /// </summary>
    public Vector3 scale = new Vector3(1, 2, 1);
    
    private bool debugPoints;
    private Vector3 point;
    private Collider col;
    private GFGrid grid;
    
    private void Awake() {
        col = GetComponent<Collider>();
        grid = GetComponent<GFGrid>();
    }
    
    private void OnMouseDown() {
        debugPoints = true;
    }
    
    private void OnMouseUp() {
        debugPoints = false;
    }
    
    private void Update() {
        if(!debugPoints)
            return;
            
        RaycastHit hit;
        
        // The ray is tested only against this object's own collider, not the whole scene.
        col.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity);
        
        // On a miss, hit.collider is null, so the point falls back to the object's position.
        point = hit.collider != null ? hit.point : this.transform.position;
    }
    
    private void OnDrawGizmos() {
        if(!debugPoints)
            return;
            
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(point, .3f);
        
        Gizmos.color = Color.red;
        // The red sphere shows where the grid aligns the raw point.
        Gizmos.DrawSphere(grid.AlignVector3(point, scale), .3f);
    }
}
