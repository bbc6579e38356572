/*
 * Plays sounds and music through the AudioExample scene's GUI buttons and through fgAudio's static
 * calls, then checks what the host's show command prints and the AudioSource states left behind.
 * Each test begins a fresh run with Play.Start, and the second test starts again with the
 * PlayerPrefs file kept, to check that the mute settings carry over to a new run.
 */
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void AudioExamplePlaysSoundsAndFadesTheMusicOut()
    {
        Play.Start("AudioExample");
        Assert.Contains("sound single volume 1.00", Play.Do("button Play single AudioClip", "frames 1", "show"));
        // 110 frames later no printed line names _Audio_, so the finished one-shot sound's object
        // is expected to be gone.
        Assert.DoesNotContain("_Audio_", Play.Do("frames 110", "show"));
        Assert.Matches("sound random[123] volume", Play.Do("button Play random AudioClip from list", "frames 1", "show"));
        string shown = Play.Do("button Play Music", "frames 2", "show");
        Assert.Contains("sound music volume 1.00", shown);
        Assert.Contains("button Stop Music", shown);
        Play.Do("button Stop Music", "frames 10");
        // Ten frames after Stop Music the volume must lie strictly between silent and full, so a
        // fade is under way; 20 more frames remove _music_ and bring back the Play Music button.
        Assert.InRange(GameObject.Find("_music_").audio.volume, 0.01f, 0.99f);
        shown = Play.Do("frames 20", "show");
        Assert.DoesNotContain("_music_", shown);
        Assert.Contains("button Play Music", shown);
    }

    [Fact]
    public void IdsPlayOnceAndTheMuteSettingsHoldForTheirKind()
    {
        Play.Start("AudioExample");
        AudioClip clip = AudioClip.Create("clip", 44100, 1, 44100, false);
        Transform camera = Camera.main.transform;
        fgAudio.Play("id", clip, camera);
        fgAudio.Play("id", new[] { clip }, new Vector3(1, 2, 3));
        // A second Play with an id that is still sounding must not add a source, so exactly one
        // AudioSource is under the camera.
        Assert.Single(camera.GetComponentsInChildren<AudioSource>());
        fgAudio.Play("at", clip, new Vector3(1, 2, 3));
        Assert.Equal(new Vector3(1, 2, 3), GameObject.Find("at").transform.position);
        fgAudio.SetVolume("at", 0.5f);
        fgAudio.PlayMusic(clip);
        fgAudio.SetMusicVolume(0.8f);

        // Muting sound zeroes every sound's volume, including one started while muted, but leaves
        // music at its 0.8; unmuting restores the 0.5 set earlier, and muting music zeroes only
        // the music.
        fgAudio.muteSound = true;
        fgAudio.Play("new", clip);
        Assert.Equal(0f, GameObject.Find("at").audio.volume);
        Assert.Equal(0f, GameObject.Find("new").audio.volume);
        Assert.Equal(0.8f, GameObject.Find("_music_").audio.volume);
        fgAudio.muteSound = false;
        fgAudio.muteMusic = true;
        Assert.Equal(0.5f, GameObject.Find("at").audio.volume);
        Assert.Equal(0f, GameObject.Find("_music_").audio.volume);

        fgAudio.Stop("id");
        Play.Do("frames 1");
        Assert.False(fgAudio.IsSoundPlaying("id"));
        Assert.True(fgAudio.IsSoundPlaying("at") && fgAudio.IsMusicPlaying());

        // keepPrefs keeps the last run's PlayerPrefs, so the mute flags come back as last set
        // (music muted, sound not), and new music starts at volume 0.
        Play.Start("AudioExample", true);
        Assert.True(fgAudio.muteMusic);
        Assert.False(fgAudio.muteSound);
        fgAudio.PlayMusic(clip);
        Assert.Equal(0f, GameObject.Find("_music_").audio.volume);
        AudioClip next = AudioClip.Create("next", 44100, 1, 44100, false);
        Play.Do("frames 1");
        fgAudio.PlayMusic(next);
        Play.Do("frames 1");
        // After the next clip starts, a single source remains under _Audio_ and it holds the new
        // clip.
        Assert.Same(next, Assert.Single(GameObject.Find("_Audio_").GetComponentsInChildren<AudioSource>()).clip);
    }
}
