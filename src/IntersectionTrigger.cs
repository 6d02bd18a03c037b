/*
 * Tells the owning SnappingUnits whether another trigger collider overlaps this object. It calls
 * SetIntersecting(true) on enter and SetIntersecting(false) on exit.
 */
using UnityEngine;

/*
* Class: IntersectionTrigger
* Desc:  所定の位置に別の回路板が存在するかのトリガー
*/
public class IntersectionTrigger : MonoBehaviour{
	
	//スナップ管理クラス
	private SnappingUnits snappingScript;
	
	//ターゲットオブジエクト
	GameObject Target_Object;
	
	//チェックフラグ
	private bool Check_Flag;
	
	//-------------------------------------------------
	//スナップ管理クラスセッター
	//-------------------------------------------------
	public void SetSnappingScript( SnappingUnits script )
	{
		// Must be called before any trigger callback runs, because both handlers dereference
		// snappingScript.
		snappingScript = script ;
	}
	
	//-------------------------------------------------
	//トリガー検知イベント(入ったとき)
	//-------------------------------------------------
	private void OnTriggerEnter( Collider other )
	{
		// Non-trigger colliders are ignored.
		if( true == other.isTrigger ){
			snappingScript.SetIntersecting(true);			
		}
	}

	//-------------------------------------------------
	//トリガー検知イベント(出ていくとき)
	//-------------------------------------------------
	private void OnTriggerExit(Collider other)
	{
		// Only other triggers count, as on entering.
		if( true == other.isTrigger ){
			// A single bool is set to false on any exit, without counting how many triggers still
			// overlap.
			snappingScript.SetIntersecting(false);
		}
	}
}
