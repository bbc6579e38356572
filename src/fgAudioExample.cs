/*
 * Draws an immediate-mode menu that plays one clip, a clip from a list, or starts and stops music
 * through fgAudio.
 */
using UnityEngine;


public class fgAudioExample : MonoBehaviour
{
    public AudioClip singleAudioClip;
    public AudioClip[] multipleAudioClips;
    public AudioClip music;

    private void OnGUI()
    {
        // The area is centred, half the screen wide and two thirds tall; on 1920x1080 it starts at
        // (480, 180) and measures 960x720.
        GUILayout.BeginArea(new Rect(Screen.width / 2 - Screen.width / 4, Screen.height / 2 - Screen.height / 3, Screen.width / 4 * 2, Screen.height / 3 * 2));
        {
            if (GUILayout.Button("Play single AudioClip", GUILayout.Height(48)))
            {
                fgAudio.Play(singleAudioClip);
            }

            if (GUILayout.Button("Play random AudioClip from list", GUILayout.Height(48)))
            {
                fgAudio.Play(multipleAudioClips);
            }

            // Checked on every GUI pass, so only the button matching the current music state is
            // shown.
            if (!fgAudio.IsMusicPlaying())
            {
                if (GUILayout.Button("Play Music", GUILayout.Height(48)))
                {
                    fgAudio.PlayMusic(music);
                }
            }
            else
            {
                if (GUILayout.Button("Stop Music", GUILayout.Height(48)))
                {
                    fgAudio.StopMusic(0.5f);
                }
            }
        }
        GUILayout.EndArea();
    }
}
