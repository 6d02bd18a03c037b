/*
 * Shared behaviour that plays one-shot and looping sound effects at full volume through the
 * SoundController singleton, and rounds floats to n decimal places.
 */
using UnityEngine;
using UnityEngine.UI;
using TouchScript.Gestures;
using LitJson;

public class CommonController : MonoBehaviour {

    
    private GoogleAnalyticsV4 analytics;
    
    public void PlaySE(string se_name)
    {
        SoundController.GetInstance().PlaySEWithVolume(se_name, 1.0f);
    }

    public void PlayLoopSE(string se_name)
    {
        SoundController.GetInstance().PlayLoopSEWithVolume(se_name, 1.0f);
    }



    // 指定小数点以下を四捨五入
    public float FloatFormat( float number, int n )
    {
        double keta = System.Math.Pow( 10.0, n );
        // Scales by 10^n, rounds, then scales back: 3.14159 with n=2 becomes 314.159, rounds to
        // 314, returns 3.14.
        return (float) (System.Math.Round( number * keta ) / keta);
    }
}
