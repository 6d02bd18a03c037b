// Stand-in for TouchScript (multi-touch gesture library): TapGesture with its Tapped event and
// hit result; the player calls TapGesture.Tap for a touch on the object.
using System;
using UnityEngine;

namespace TouchScript.Hit
{
    // What a touch hit: the object under the touch.
    public interface ITouchHit
    {
    }

    internal class TouchHit : ITouchHit
    {
        public Transform Transform;
    }
}

namespace TouchScript.Gestures
{
    using TouchScript.Hit;

    public class TapGesture : MonoBehaviour
    {
        public event EventHandler<EventArgs> Tapped;

        // Where the last touch was, in screen pixels.
        public Vector2 ScreenPosition { get; private set; }

        // The hit of the last touch: this object.
        public bool GetTargetHitResult(out ITouchHit hit)
        {
            hit = new TouchHit { Transform = transform };
            return true;
        }

        // Called by the player for a touch on this object: keeps the position and raises Tapped.
        public void Tap(Vector2 screenPosition)
        {
            ScreenPosition = screenPosition;
            EventHandler<EventArgs> handler = Tapped;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}

// The scripts only import these namespaces; each holds its gesture type so that it exists.
namespace TouchScript.Gestures.TransformGestures
{
    public class TransformGesture : MonoBehaviour
    {
    }
}

namespace TouchScript.Gestures.UI
{
    public class UIGesture : MonoBehaviour
    {
    }
}
