/*
 * Fades text in as its size shrinks from 4 to 1, then holds it. It then fades out as the text
 * grows, and finally either loads sceneTo, first destroying "bgm", or removes this component.
 */
using UnityEngine;

public class PopupTextBehaviour : MonoBehaviour {
	private float alpha;
	private int state;
	public string sceneTo = string.Empty;
	
	// Use this for initialization
	void Start () {
		alpha = 0.0f;
		state = 0;
	}
	
	// Update is called once per frame
	void Update () {
		fgSpriteTextMesh txtMesh = GetComponent<fgSpriteTextMesh>();
		switch(state) {
		case 0:
			if(alpha < 1.0f) {
				alpha += .01f;
			} else {
				state = 1;
			}
			txtMesh.Size = 4.0f - alpha * 3.0f;
			renderer.material.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			break;
		case 1:
			// Here alpha works as a timer: 100 frames from 1 to 2, then it is reset to 1 for the
			// fade-out.
			alpha += 0.01f;
			if(alpha > 2.0f) {
				alpha = 1.0f;
				state = 2;
			}
			break;
		case 2:
			alpha -= .01f;
			if(alpha <= 0.0f) {
				if(sceneTo != string.Empty && sceneTo != null) {
					Destroy(GameObject.Find("bgm").gameObject);
					Application.LoadLevel(sceneTo);
				} else {
					Destroy(this);
					return;
				}
			}
			txtMesh.Size = 4.0f - alpha * 3.0f;
			renderer.material.color = new Color(1.0f, 1.0f, 1.0f, alpha);
			break;
		
		}
	}
}
