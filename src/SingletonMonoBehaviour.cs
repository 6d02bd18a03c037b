/*
 * Lazily finds and caches one scene object of type T for static access through Instance, searching
 * the scene again only while the cached reference is null.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
    // シングルトンパターン実現のための実体
    private static T instance;

    // シングルトンオブジェクト（実装クラス実体）へのアクセッサ
    public static T Instance {
        get {
            // 実体が未生成ならば自動生成
            if (instance == null) {
                // シーン上から自分の子クラスのインスタンス探索
                instance = (T)FindObjectOfType(typeof(T));


                // シーン上にオブジェクトがなかった場合の対処
                if (instance == null) {
                    // Instance then returns null, and the next read retries the search.
                    Debug.LogError(typeof(T) + "is nothing");
                }
            }
            // 実体を返す
            return instance;
        }
    }
}
