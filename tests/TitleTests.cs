/*
 * Plays the TitleScreen scene through the Play harness, checking the high score text, the hover
 * highlight and click actions of the Start and Exit buttons, that the title music outlives a level
 * load without a second copy, and that a loading screen is drawn only in the frame after a load.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
    /// <summary>
    /// Reads the alpha of a named object's shared material, which the title uses to light a button:
    /// 0.5 when idle and 1 under the mouse.
    /// </summary>
    static float Alpha(string name) { return Play.Get<Renderer>(name).sharedMaterial.color.a; }

    [Fact]
    public void TitleShowsTheHighScoreLightsButtonsUnderTheMouseAndStarts()
    {
        Play.Start("TitleScreen");
        PointsContainerBehaviour.highScore = 120;
        Assert.Contains("text \"HIGH SCORE 120\"", Play.Do("frames 1", "show"));
        Assert.Equal(0.5f, Alpha("Start"));
        Play.Do("mouse 400 240", "frames 1");
        Assert.Equal(1f, Alpha("Start"));
        Assert.Equal(0.5f, Alpha("Exit"));
        Play.Do("mouse 400 150", "frames 1");
        Assert.Equal(0.5f, Alpha("Start"));
        Assert.Equal(1f, Alpha("Exit"));
        Play.Do("mouse 400 240", "down", "frames 1", "up", "frames 1");
        Assert.Equal("scena1", Application.loadedLevelName);
        Assert.Equal(0, PointsContainerBehaviour.Points);
        Assert.Equal(3, PointsContainerBehaviour.Lives);
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        Play.Start("TitleScreen");
        Play.Do("mouse 400 150", "frames 1", "down", "frames 1", "up", "frames 1");
        Assert.True(Runtime.HasQuit);
    }

    [Fact]
    public void TitleMusicIsKeptAndALaterScenesOwnGivesWay()
    {
        Play.Start("TitleScreen");
        GameObject bgm = GameObject.Find("bgm");
        Application.LoadLevel("scena1");
        Play.Do("frames 2");
        Assert.Single(Runtime.objects.FindAll(o => o.name == "bgm"));
        Assert.Same(bgm, GameObject.Find("bgm"));
        Assert.True(bgm.audio.isPlaying);
    }

    [Fact]
    public void LoadingScreenDrawsInTheFrameOfALoadOnly()
    {
        Play.Start("TitleScreen");
        Assert.DoesNotContain("texture", Play.Do("frames 1", "show"));
        Application.LoadLevel("Ending");
        string shown = Play.Do("frames 1", "show");
        // On an 800 by 600 screen the 128x64 image is centred: (800 - 128) / 2 = 336 and (600 -
        // 64) / 2 = 268.
        Assert.Contains("texture 32x32 Bilinear at (x:0.00, y:0.00, width:800.00, height:600.00) RGBA(0.000, 0.000, 0.000, 1.000) depth -100", shown);
        Assert.Contains("texture 128x64 Point at (x:336.00, y:268.00, width:128.00, height:64.00) RGBA(1.000, 1.000, 1.000, 1.000) depth -100", shown);
        Assert.Equal(0, GUI.depth);
        Assert.DoesNotContain("texture", Play.Do("frames 1", "show"));
        Application.LoadLevel("Ending");
        // On a 400 by 300 screen the image is drawn at half size, 64x32, centred at (400 - 64) / 2
        // = 168 and (300 - 32) / 2 = 134.
        Assert.Contains("texture 128x64 Bilinear at (x:168.00, y:134.00, width:64.00, height:32.00)", Play.Do("screen 400 300", "frames 1", "show"));
    }
}
