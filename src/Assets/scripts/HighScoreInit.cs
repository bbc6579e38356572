using UnityEngine;

public class HighScoreInit : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
        // Reads the static high score once, at scene start; the label is not refreshed afterwards.
        GetComponent<fgSpriteTextMesh>().Text = "HIGH SCORE " + PointsContainerBehaviour.highScore;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
