/*
 * Fades this object's material from transparent to opaque white, then spawns one game-over popup
 * that sends the player to the title screen.
 */
using UnityEngine;

public class EndingWhite : MonoBehaviour {
	
	public GameObject gameOverPrefab;
	
	float alpha = 0;
	
	bool end = false;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// At 0.0025 per frame, alpha reaches 1 after about 400 frames.
		if (alpha < 1) {
			alpha +=0.0025f;
		}
		else if (!end) {
			// Setting end first stops later frames from spawning another popup.
			end = true;
			
			GameObject gameOver = (GameObject) Instantiate(gameOverPrefab);
			
			
			
			fgSpriteTextMesh sprite = gameOver.GetComponent<fgSpriteTextMesh>();
			
			PopupTextBehaviour popup = gameOver.GetComponent<PopupTextBehaviour>();
				
			popup.sceneTo = "TitleScreen";
			

			gameOver.transform.position = new Vector3(0, 0, -2);

			sprite.SpriteCamera = Camera.mainCamera;
			sprite.CameraXAlign = fgSpriteBase.XAlign.Center;
			sprite.CameraYAlign = fgSpriteBase.YAlign.Middle; 
		}
		
		renderer.material.color = new Color(1,1,1,alpha);
		
	}
}
