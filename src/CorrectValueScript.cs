/*
 * Checks whether the puzzle is finished. It does this by asking each SnappingUnits child whether
 * it sits in its correct position. On success it sets the clear flag and starts the end event on
 * the Manager object.
 */
using UnityEngine;

/*
* Class: CorrectValueScript
* Desc:  回路板の座標と完成形の値比較処理
*/
public class CorrectValueScript : MonoBehaviour
{
	//キャンバス
	[SerializeField]
	private GameObject canvas;

	//ピースを掴んでいるかのフラグ
	public bool dragObject;
	
	//完成判定メソッド
	public void CheckCorrect(){
		
		//パズル完成している場合は何もしない
		if( GameData.GetInstance().GetEventFlg( "FLG_PUZZLE_CLEAR" ) )
		{
			// This guard makes the completion event fire at most once.
			return ;
		}
		
		//完成しているかを保持するBOOL
		bool collectPos = true;
		
		//foreachを使用して、パネルの子要素を取得する
		foreach (Transform child in this.transform){
			
			//SnappingUnitsを持たない子要素は以降処理をスキップする
			if( null == child.gameObject.GetComponent<SnappingUnits>() ){
				continue;
			}
			//正常な位置に配置されていない場合
			if( child.gameObject.GetComponent<SnappingUnits>().IsCollectPosition() == false ){
				// One misplaced board is enough, so the loop stops at the first failure.
				collectPos = false;
				break;
			}
			
		}
		//すべての回路板が正しい位置だった場合イベントを追加する
		if( collectPos == true ){
			
			// The flag is set before the event starts, so later checks return early. If no child
			// has SnappingUnits, collectPos stays true and the puzzle counts as cleared.
			GameData.GetInstance().SetEventFlg( "FLG_PUZZLE_CLEAR" ) ;
			
			GameObject.Find( "Manager" ).GetComponent<EventController>().SetEvent( "EVENT_PUZZLE_END", false );
			// StartEvent runs after SetEvent has queued EVENT_PUZZLE_END.
			GameObject.Find( "Manager" ).GetComponent<EventController>().StartEvent();

		}
		
	}
}
