/*
 * Title screen controls. Start plays the title's ending animation, and StartGame stops the ambient
 * music, destroys TitleMain and activates the game manager through TitleController. Other buttons
 * open popups from Resources as named children of this object, open web or store pages, or show
 * achievements.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainTitleScript : MonoBehaviour {

	public void PushStart()
	{
        Animator anim = gameObject.GetComponent<Animator>();
		anim.Play ("Anim_title_end", 0, 0);
	}

    public void StartGame()
    {
        SoundController.GetInstance().StopEnvironmentalBGM();
        // TitleMain must be removed before the game manager is activated.
        Destroy(GameObject.Find("TitleMain"));
        GameObject.Find("TitleManager").GetComponent<TitleController>().ActiveGameManager();
    }

	public void PushNewGame()
	{
        GameObject newgame = Instantiate(Resources.Load<GameObject>("Prefab/Title/NewGamePop"), Vector3.zero, Quaternion.identity);
        // The fixed name lets other code find the popup by name.
        newgame.name = "NewGamePop";
        newgame.transform.SetParent(transform, false);
    }

    public void PushConfig()
    {
        GameObject config = Instantiate(Resources.Load<GameObject>("Prefab/UI/ConfigPop"), Vector3.zero, Quaternion.identity);
        config.transform.SetParent(transform, false);
        config.name = "ConfigPop";
    }

	public void PushPotalSite()
	{
		Application.OpenURL ("http://bratavex.jp/portal/public/?from=horror2");
	}

	public void PushAchievement()
	{
		// Starts a connection only if not already connected, and requests the achievements UI
		// right away without waiting for the connection.
		if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
			SA_Singleton<GooglePlayConnection>.Instance.Connect();
        
        SA_Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
	}

	public void PushShare()
	{
        GameObject popup = Instantiate(Resources.Load<GameObject>("Prefab/Title/SharePop"), Vector3.zero, Quaternion.identity);
		popup.name = "SharePop";
        popup.transform.SetParent(transform, false);
	}
		
	public void PushLink()
	{
		// The market: scheme opens an Android store listing rather than a web page.
		Application.OpenURL("market://details?id=app.bratavex.mueitou");
	}

    /// <param name="se_name"></param>
    public void PlaySE(string se_name)
    {
        SoundController.GetInstance().PlaySEWithVolume(se_name, 1);
    }
}
