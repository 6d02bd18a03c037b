// Stand-in for the native vibration plug-in (the device's vibrator): prints [vibrate].
using UnityEngine;

public static class VibrateScript
{
    public static void vibrate(int count)
    {
        Player.Print("vibrate", count.ToString());
    }
}
