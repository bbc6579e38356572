using UnityEngine;

public class EnemyBehaviour : MonoBehaviour {
	// Use this for initialization
	void Start () {
		animation["walk"].speed = 0.3f;
		animation["jump"].speed = 0.2f;
		animation["die"].speed = 0.1f;
		
		// Walk, jump and die clips must exist. The attack clip is optional, so it is checked
		// first.
		if(animation["attack"] != null)
			animation["attack"].speed = 0.2f;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
