/*
 * Dresses the inside of a sphere for the current place. Start maps sixteen inspector prefabs to
 * the numbers 1 to 16, then SetTexture and SetMotion each read GameData's place key. SetTexture
 * passes a per-place list of numbers to SetPrefabTexture, which gives each listed prefab a new
 * textured material and switches it on. SetMotion gives the Sphare object's Animator a copy of a
 * per-place controller. For Study, both methods test the same scene string and event flag, so the
 * textured prefab and the animation stay paired.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InSphareController : CommonController {

	/// <summary>
	/// The Animator on this object receives the controller chosen in SetMotion, so the object must
	/// carry an Animator.
	/// </summary>
	[SerializeField]
	private GameObject Sphare;

	/// <summary>
	/// Shader used for every material that SetPrefabTexture builds.
	/// </summary>
	[SerializeField]
	private Shader material_shader;


	/// <summary>
	/// Numbered prefabs that are looked up through prefab_dic. Each one needs a Renderer, because
	/// SetPrefabTexture replaces its materials.
	/// </summary>
	public GameObject prefab1;
	public GameObject prefab2;
	public GameObject prefab3;
	public GameObject prefab4;
	public GameObject prefab5;
	public GameObject prefab6;
	public GameObject prefab7;
	public GameObject prefab8;
	public GameObject prefab9;
	public GameObject prefab10;
	public GameObject prefab11;
	public GameObject prefab12;
	public GameObject prefab13;
	public GameObject prefab14;
	public GameObject prefab15;
	public GameObject prefab16;

	/// <summary>
	/// Filled in Start. SetPrefabTexture indexes it by parsed number, so texturing before Start
	/// runs makes the lookups fail.
	/// </summary>
	private Dictionary<int, GameObject> prefab_dic = new Dictionary<int, GameObject> ();

	void Start()
	{
		prefab_dic.Add (1,prefab1);
		prefab_dic.Add (2,prefab2);
		prefab_dic.Add (3,prefab3);
		prefab_dic.Add (4,prefab4);
		prefab_dic.Add (5,prefab5);
		prefab_dic.Add (6,prefab6);
		prefab_dic.Add (7,prefab7);
		prefab_dic.Add (8,prefab8);
		prefab_dic.Add (9,prefab9);
		prefab_dic.Add (10,prefab10);
		prefab_dic.Add (11,prefab11);
		prefab_dic.Add (12,prefab12);
		prefab_dic.Add (13,prefab13);
		prefab_dic.Add (14,prefab14);
		prefab_dic.Add (15,prefab15);
		prefab_dic.Add (16,prefab16);

		// Runs after the map is filled, because SetPrefabTexture looks prefabs up by number.
		SetTexture ();
		SetMotion ();
	}


	public void SetMotion()
	{
		// Several places share a controller. HospitalRoom, ExaminationRoom and Mortuary use the
		// examination room one, WC and OpeRoom use the wc one, and StaffRoom and Living use the
		// staff room one. Places with no branch leave the controller unchanged.
		if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("Garden")) {
			Animator anim = Sphare.GetComponent<Animator> ();
			// Instantiate gives this Animator its own copy of the controller instead of the loaded
			// Resources asset.
			anim.runtimeAnimatorController =  Instantiate( Resources.Load<RuntimeAnimatorController> ("Anim/AnimC_garden_sphere_in"));
		} else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("HospitalRoom")) {
			Animator anim = Sphare.GetComponent<Animator> ();
			anim.runtimeAnimatorController =  Instantiate( Resources.Load<RuntimeAnimatorController> ("Anim/AnimC_examinationroom_sphere_in"));
		} else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("ExaminationRoom")) {
			Animator anim = Sphare.GetComponent<Animator> ();
			anim.runtimeAnimatorController =  Instantiate( Resources.Load<RuntimeAnimatorController> ("Anim/AnimC_examinationroom_sphere_in"));
		} else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("StaffRoom")) {
			Animator anim = Sphare.GetComponent<Animator> ();
			anim.runtimeAnimatorController =  Instantiate( Resources.Load<RuntimeAnimatorController> ("Anim/AnimC_staffroom_sphere_in"));
		} else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("Lobby")) {
			Animator anim = Sphare.GetComponent<Animator> ();
			anim.runtimeAnimatorController =  Instantiate( Resources.Load<RuntimeAnimatorController> ("Anim/AnimC_lobby_sphere_in"));
		} else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("Mortuary")) {
			Animator anim = Sphare.GetComponent<Animator> ();
			anim.runtimeAnimatorController =  Instantiate( Resources.Load<RuntimeAnimatorController> ("Anim/AnimC_examinationroom_sphere_in"));
		} else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("WC")) {
			Animator anim = Sphare.GetComponent<Animator> ();
			anim.runtimeAnimatorController =  Instantiate( Resources.Load<RuntimeAnimatorController> ("Anim/AnimC_wc_sphere_in"));
		} else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("OpeRoom")) {
			Animator anim = Sphare.GetComponent<Animator> ();
			anim.runtimeAnimatorController =  Instantiate( Resources.Load<RuntimeAnimatorController> ("Anim/AnimC_wc_sphere_in"));
		} else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("Living")) {
			Animator anim = Sphare.GetComponent<Animator> ();
			anim.runtimeAnimatorController =  Instantiate( Resources.Load<RuntimeAnimatorController> ("Anim/AnimC_staffroom_sphere_in"));
		} else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("Study")) {
			Animator anim = Sphare.GetComponent<Animator> ();
			// Uses the same test as SetTexture, so the study controller goes with prefab 7 and the
			// staff room controller goes with prefabs 13 and 15.
			if (GameData.GetInstance().SceneString.Equals("SCENE_STUDY_EXORCISM") && GameData.GetInstance().GetEventFlg("FLG_STUDY_EXORCISM_INIT"))
			{
				anim.runtimeAnimatorController =  Instantiate( Resources.Load<RuntimeAnimatorController> ("Anim/AnimC_study_sphere_in"));
			}else{
				anim.runtimeAnimatorController =  Instantiate( Resources.Load<RuntimeAnimatorController> ("Anim/AnimC_staffroom_sphere_in"));
			}
		}
	}
		
	/// <summary>
	/// The parsed number picks the prefab, and the unparsed text builds the Resources path. For
	/// example, "03" in HospitalRoom loads Background/HospitalRoom/In/03 onto prefab 3. Text that
	/// doesn't parse is skipped, and a number outside 1 to 16 makes the dictionary lookup throw.
	/// </summary>
	private void SetPrefabTexture(string[] stringArray)
	{
		foreach( string str_num in stringArray )
		{
			int int_num = 0;

			if( int.TryParse( str_num, out int_num ) )
			{
				string key = "Background/" + GameData.GetInstance().GetNowPlaceKey() + "/In/" + str_num;
				// The one-element array replaces all of the renderer's materials with a single new
				// material.
				Material[]  materials = new Material[1];
				materials[0] = new Material( material_shader );
				materials[0].mainTexture = Resources.Load<Texture> ( key ); 
				prefab_dic [int_num].GetComponent<Renderer> ().materials = materials;
				// This class only ever activates prefabs and never switches them off.
				prefab_dic [int_num].SetActive (true);
			}
		}
	}

	/// <summary>
	/// Picks which numbered prefabs to show for the place. An unknown place activates nothing.
	/// </summary>
	public void SetTexture()
	{
		//ガーデン
		if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("Garden")) {
			string[] stringArray = { "13"};
			SetPrefabTexture (stringArray);
		}
		//ホスピタルルーム
		else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("HospitalRoom")) {
			string[] stringArray = { "01","03" };
			SetPrefabTexture (stringArray);
		}// 検査室
		else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("ExaminationRoom")) {
			string[] stringArray = { "01","03" };
			SetPrefabTexture (stringArray);
		}// 職員室
		else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("StaffRoom")) {
			string[] stringArray = { "13","15" };
			SetPrefabTexture (stringArray);
		}// 廊下
		else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("Lobby")) {
			string[] stringArray = { "05","13" };
			SetPrefabTexture (stringArray);
		}//安置所
		else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("Mortuary")) {
			string[] stringArray = { "01","03" };
			SetPrefabTexture (stringArray);
		}//トイレ
		else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("WC")) {
			string[] stringArray = { "11", "12" };
			SetPrefabTexture (stringArray);
		}//解剖室
		else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("OpeRoom")) {
			// OpeRoom shares the WC list and also sets this object's local Y euler angle to 173.
			this.transform.SetLocalEulerAnglesY (173.0f);
			string[] stringArray = { "11", "12" };
			SetPrefabTexture (stringArray);
		}//リビング
		else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("Living")) {
			string[] stringArray = { "13", "15" };
			SetPrefabTexture (stringArray);
		}//書斎
		else if (GameData.GetInstance ().GetNowPlaceKey ().Equals ("Study")) {
			if (GameData.GetInstance().SceneString.Equals("SCENE_STUDY_EXORCISM") && GameData.GetInstance().GetEventFlg("FLG_STUDY_EXORCISM_INIT"))
			{
				// The exorcism scene with its init flag set shows only prefab 7. Otherwise Study
				// shows the staff room pair.
				string[] stringArray = { "07" };
				SetPrefabTexture (stringArray);
			}else{
				string[] stringArray = { "13", "15" };
				SetPrefabTexture (stringArray);
			}
		}
	}
}
