// Stand-in for the Adfurikun ad network's AdfurikunUtility: banners print [ad]; an interstitial
// prints [ad] and, closed on a later frame, sends AdfurikunIntersAdClose(index) to its target.
using UnityEngine;

public class AdfurikunUtility : MonoBehaviour
{
    public void showBannerAd(int index)
    {
        Player.Print("ad", "banner show " + index);
    }

    public void hideBannerAd(int index)
    {
        Player.Print("ad", "banner hide " + index);
    }

    public void showIntersAd(GameObject target, int index)
    {
        Player.Print("ad", "interstitial " + index);
        Player.Schedule(0f, () =>
        {
            if (target != null)
            {
                target.SendMessage("AdfurikunIntersAdClose", index, SendMessageOptions.DontRequireReceiver);
            }
        });
    }
}
