/*
 * Destroys its GameObject time seconds after Start when time is nonzero; Destory destroys at once.
 */
using UnityEngine;
using UniRx;


public class DestoryObject : MonoBehaviour {
    public int time;

    // Use this for initialization
    void Start () {
	    if( 0 != time ){
            Observable.Timer(System.TimeSpan.FromSeconds(time)).Subscribe(_ => Destory());
            }
	
	}

    public void Destory(){
        DestroyObject(this.gameObject);
    }

}
