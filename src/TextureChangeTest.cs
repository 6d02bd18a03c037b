/*
 * Swaps the main texture of the sphere's MeshRenderer material to one of four assigned textures,
 * with one button method per texture.
 */
using UnityEngine;

public class TextureChangeTest : MonoBehaviour {

	public Texture scene1 = null;
	public Texture scene2 = null;
	public Texture scene3 = null;
	public Texture scene4 = null;
	
	public GameObject sphere = null;

	
	void Start () {



	}
	
	void Update () {

	
	}

	public void PushButton1(){

		// Reading .material gives this renderer its own material instance, so other objects
		// sharing the material keep their texture.
		sphere.GetComponent<MeshRenderer>().material.mainTexture = scene1;

	}



	public void PushButton2(){
		
		sphere.GetComponent<MeshRenderer>().material.mainTexture = scene2;

		
	}

	public void PushButton3(){
		
		sphere.GetComponent<MeshRenderer>().material.mainTexture = scene3;

		
	}

	public void PushButton4(){
		
		sphere.GetComponent<MeshRenderer>().material.mainTexture = scene4;


	}
}
