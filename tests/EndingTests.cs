/*
 * Checks the Ending scene frame by frame: the texture rises while shaking, the white overlay fades
 * in, the GameOver popup appears, and the game returns to the title.
 */
using UnityEngine;
using Xunit;

public class EndingTests
{
    [Fact]
    public void TextureMovesFromStartYTowardsEndingYShaking()
    {
        Play.Start("Ending");
        Transform texture = GameObject.Find("EndingTexture").transform;
        float y = -10;
        for (int i = 0; i < 150; i++)
        {
            Play.Do("frames 1");
            // The expected y starts at -10 and gains 0.1 a frame until it passes 0, after about
            // 100 frames; the ±0.5 band allows for the shake.
            if (y < 0) y += 0.1f;
            Assert.InRange(texture.position.y, y - 0.5f, y + 0.5f);
            Assert.InRange(texture.position.x, -0.5f, 0.5f);
        }
    }

    [Fact]
    public void WhiteFadesInThenShowsGameOverThatLeadsBackToTheTitle()
    {
        Play.Start("Ending");
        Renderer white = GameObject.Find("White").renderer;
        Play.Do("frames 200");
        Assert.Equal(0.5f, white.sharedMaterial.color.a, 2);
        Assert.Null(GameObject.Find("GameOver(Clone)"));
        Play.Do("frames 202");
        Assert.Equal(new Vector3(0, 0, -2), GameObject.Find("GameOver(Clone)").transform.position);
        Play.Do("frames 320");
        Assert.Equal("TitleScreen", Application.loadedLevelName);
    }
}
