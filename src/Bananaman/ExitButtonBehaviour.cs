/*
 * Shows the button at half alpha until hovered, full alpha under the mouse, and quits on release.
 */
using UnityEngine;

public class ExitButtonBehaviour : MonoBehaviour {
		
	public void OnMouseOver(){
		renderer.material.color = new Color(1,1,1,1);
	}
	
	public void OnMouseExit(){
		renderer.material.color = new Color(1,1,1,0.5f);
	}
	
	public void OnMouseUp(){
		Application.Quit();
	}
	
	// Use this for initialization
	void Start () {
		OnMouseExit();
	}
}
