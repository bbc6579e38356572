using UnityEngine;

public class BananaBehaviour : MonoBehaviour {
	
	private int pickedUpTime;
	private bool pickedUp;
	
	// Use this for initialization
	void Start () {
		pickedUpTime = 0;
		pickedUp = false;
	}
	
	// Called when the collider other has been detected 
	void OnTriggerEnter(Collider collider){
		// The pickedUp flag means only the first contact with the object named Player scores and
		// plays the sound; later overlaps do nothing.
		if(collider.name == "Player" && !pickedUp){
			pickedUp = true;
			GameObject.Find("pickup").audio.Play ();
			//Add 10 points
			PointsContainerBehaviour.Points += 10;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!pickedUp){
			transform.Rotate (0,2,0);
		}
		else{
			// After pickup it spins and rises for 100 frames (0.1 per frame, 10 units in total),
			// then destroys itself.
			if(pickedUpTime < 100){
				pickedUpTime++;
				transform.Rotate (0,50,0);
				transform.Translate(0,0.1f,0);
			}
			else{
				//Destroy object
				Object.Destroy(this.gameObject);
			}
		}
	}
}
