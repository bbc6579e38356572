using UnityEngine;

public class CameraBehaviour : MonoBehaviour {
	
	public float limit;
	public string nextScene;
	
	// Use this for initialization
	void Start () {
		var bgm = GameObject.Find ("bgm");
		bgm.audio.Play();
	}
	
	// Update is called once per frame
	void Update () {
		
		var playerPos = GameObject.Find ("Player").transform.position;
		
		// Follows the player on x only and stays 3 units ahead of it; y and z never change.
		transform.position = new Vector3 (playerPos.x + 3, transform.position.y, transform.position.z);
		
		//If change scene
		if(transform.position.x > limit){
			Application.LoadLevel(nextScene);
			
			// The bonus grows with lives: with 2 lives this adds 2000 points, then lives becomes
			// 3.
			PointsContainerBehaviour.Points += PointsContainerBehaviour.Lives * 1000;
			PointsContainerBehaviour.Lives ++;
		}	
		
		
		
	}
}
