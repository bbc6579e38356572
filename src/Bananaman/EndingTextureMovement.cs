using UnityEngine;

public class EndingTextureMovement : MonoBehaviour {
	
	public float StartY;
	public float EndingY;
	
	public float StepY = 0.1f;
	
	private float CurrentY;
	
	
	// Use this for initialization
	void Start () {
		
		CurrentY = StartY;	
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// StartY and EndingY set the direction. CurrentY moves by StepY each frame until it
		// reaches or passes EndingY.
		if (EndingY < StartY) {
			//Going up
			
			if (CurrentY > EndingY) {
				CurrentY -= StepY;
			}
			
		} else {
			
			if (CurrentY < EndingY) {
				CurrentY += StepY;
			}
		}
		
		// Adds up to ±0.5 of random jitter on x and y every frame, a shake centred on x = 0.
		transform.position = new Vector3 (Random.Range (-0.5f, 0.5f), Random.Range (-0.5f, 0.5f) +  CurrentY, transform.position.z);
		
		
		
	}
}
