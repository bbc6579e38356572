/*
 * Moves this object each physics step to the mouse's world position, starting transparent; the
 * player aims at it and fades it.
 */
using UnityEngine;

public class PointerBehaviour : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
        renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	}
	
	void FixedUpdate()
	{
		Vector3 trueMouse = Input.mousePosition;
        trueMouse.z = 5;
		trueMouse = Camera.main.ScreenToWorldPoint(trueMouse);
        trueMouse.z = -1;
		transform.position = trueMouse;
	}
	
	
}
