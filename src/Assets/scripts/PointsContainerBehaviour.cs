/*
 * Keeps score, high score and lives in static fields that outlive scene loads. Each setter
 * refreshes the matching "PointsContainer" or "LivesContainer" label when that object exists, and
 * a new best score raises highScore.
 */
using UnityEngine;

public class PointsContainerBehaviour : MonoBehaviour {

    private static int lives;

    private static int points = 0;
    public static int Points {
        get { return points; }
        set
        {
            points = value;
            if (points > highScore)
            {
                highScore = points;
            }
            GameObject go = GameObject.Find("PointsContainer");
            if (go != null)
            {
                go.GetComponent<fgSpriteTextMesh>().Text = "POINTS " + points;
                
            }
        }
    }

    public static int highScore;
    public static int Lives
    {
        get { return lives; }
        set {
            lives = value; GameObject go = GameObject.Find("LivesContainer");
            if (go != null)
            {
                go.GetComponent<fgSpriteTextMesh>().Text = "LIVES " + lives;
            }

        }
    }

	// Use this for initialization
	void Awake () {
	}

    void Start() {
        // Assigning the values to themselves pushes them into the newly loaded scene's labels.
        Points = points;
        Lives = lives;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
