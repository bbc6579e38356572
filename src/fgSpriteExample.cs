/*
 * Toggles an animated sprite between playing and stopped when an on-screen sprite button is
 * clicked, playing a sound and relabelling the button.
 */
using UnityEngine;

public class fgSpriteExample : MonoBehaviour
{
    public fgSpriteMesh mySpriteMeshButton;
    public fgSpriteMesh myAnimatedSpriteMesh;

    public AudioClip clickSound;

    private void OnEnable()
    {
        // Pairing this with the removal in OnDisable keeps a disabled component from handling
        // clicks.
        mySpriteMeshButton.OnButtonClicked += OnMyButton;
    }


    private void OnDisable()
    {
        mySpriteMeshButton.OnButtonClicked -= OnMyButton;
    }


    // Called when the on screen button is clicked
    private void OnMyButton()
    {
        fgAudio.Play(clickSound);

        if (myAnimatedSpriteMesh.SpriteAnimation.IsPlaying)
        {
            myAnimatedSpriteMesh.SpriteAnimation.Stop();
            // The label shows the action the next click will perform.
            mySpriteMeshButton.SpriteTextMesh.Text = "Play!";
        }
        else
        {
            myAnimatedSpriteMesh.SpriteAnimation.Play();
            mySpriteMeshButton.SpriteTextMesh.Text = "Stop!";
        }
    }
}
