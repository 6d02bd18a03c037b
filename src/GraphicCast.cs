using UnityEngine;
using UnityEngine.UI;

/*
* Class: GraphicCast
* Desc:  何も描かずにタッチだけを受ける透明な Graphic
*        enabled を切り替えてボタンのタッチ可否を変える
*/
public class GraphicCast : Graphic {
}
