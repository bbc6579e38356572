using UnityEngine;

public class MusicBehaviour : MonoBehaviour {
    
    private static MusicBehaviour instance = null;
    public static MusicBehaviour Instance {
        get { return instance; }
    }

	void Awake() {
        // Any later copy, such as one in a reloaded scene, destroys itself so only the first
        // instance persists across loads.
        if (instance != null && instance != this) {
            Destroy(this.gameObject);
            return;
        } else {
            instance = this;
        }
        DontDestroyOnLoad(this.gameObject);
    }
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

}
