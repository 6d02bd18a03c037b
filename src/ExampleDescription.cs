/*
 * Draws a fixed text box on screen every GUI pass. The box explains how blocks snap to the grid
 * and how the cursor ray against the grid collider drives the movement.
 */
using UnityEngine;

/*
* Class: ExampleDescription
* Desc:  パズルの仕組みおよび操作法の説明
*/
public class ExampleDescription : MonoBehaviour {
    private string message = "Click and drag a block over the grid and observe how it snaps to the grid's cells. If you try to go off the grid's plane movement will stop because the cursor input can't be handled.\nIf you click-drag on the grid itself you will see the point itself being aligned without any Transform (turn on gizmos to see).\n\nThe mouse input is handled by casting a ray from the cursor through the camera into the grid and seing where it hits the grid's collider. Note that the polar grid's mesh collider has been created through code and fits the grid exactly, no matter what settings you use.";
    
    private void OnGUI() {
    	// The box is 400 by 200 at (10, 10). The edited text that TextArea returns is discarded,
    	// so the message never changes.
    	GUI.TextArea(new Rect(10, 10, 400, 200), message);
    }	
}
