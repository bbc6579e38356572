/*
 * Title-screen button that brightens on hover. On click it resets points to 0 and lives to 3, then
 * loads "scena1".
 */
using UnityEngine;

public class StartGameButtonBehaviour : MonoBehaviour {

    public void OnMouseOver()
    {
        renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }
	public void OnMouseExit() 
    {
        renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
	}
    public void OnMouseUp() 
    {
        PointsContainerBehaviour.Points = 0;
        PointsContainerBehaviour.Lives = 3;

        Application.LoadLevel("scena1");

    }

	// Use this for initialization
	void Start () {
		// Starts at the half-transparent idle look.
		OnMouseExit();
	}
}
