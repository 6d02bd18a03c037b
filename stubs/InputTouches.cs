// Stand-in for Input.Touches (touch input library): IT_Gesture.onDraggingE and DragInfo;
// the player calls IT_Gesture.Drag for a finger drag.
using UnityEngine;

public class DragInfo
{
    public Vector2 pos;
    public Vector2 delta;
    public int index;
    public bool isMouse;

    public DragInfo(Vector2 pos, Vector2 delta, int index, bool isMouse)
    {
        this.pos = pos;
        this.delta = delta;
        this.index = index;
        this.isMouse = isMouse;
    }
}

public class IT_Gesture
{
    public delegate void DraggingHandler(DragInfo dragInfo);
    public static event DraggingHandler onDraggingE;

    // Called by the player for a one-finger drag of delta pixels ending at pos.
    public static void Drag(Vector2 delta, Vector2 pos)
    {
        DraggingHandler handler = onDraggingE;
        if (handler != null)
        {
            handler(new DragInfo(pos, delta, 0, false));
        }
    }
}
