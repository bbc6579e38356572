/*
 * Plays the level from the title screen through the host's commands and checks running, jumping,
 * the pickup, combat, the wall, falling, game over and the ending. StartLevel resets the run and
 * clicks START, and FramesUntil steps single frames until a condition holds. The checks read scene
 * objects found by name and the scripts' static points and lives.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    static GameObject Player { get { return GameObject.Find("Player"); } }

    // From the title screen through START
    static void StartLevel()
    {
        Play.Start("TitleScreen");
        // Pressing the mouse at (400, 240) for one frame and then releasing it is the START click.
        Play.Do("mouse 400 240", "down", "frames 1", "up", "frames 1");
    }

    static void FramesUntil(System.Func<bool> done)
    {
        // It steps at most 1000 frames, and the final assert fails the test if the condition never
        // came true.
        for (int i = 0; i < 1000 && !done(); i++) Play.Do("frames 1");
        Assert.True(done());
    }

    [Fact]
    public void PlayerRunsOnTheFloorWithTheCameraAhead()
    {
        StartLevel();
        Play.Do("frames 50");
        Vector3 position = Player.transform.position;
        Assert.InRange(position.x, 2.9f, 3.1f);
        Assert.Equal(0f, position.y, 2);
        Assert.True(Player.animation.IsPlaying("walk"));
        // The camera must stay exactly 3 units ahead of the player on x.
        Assert.Equal(position.x + 3, Camera.main.transform.position.x, 4);
    }

    [Fact]
    public void JumpChargesWhileHeldOnTheFloorAndIsCapped()
    {
        StartLevel();
        Rigidbody body = Player.rigidbody;
        Play.Do("frames 10", "hold Jump", "frames 3", "let Jump", "frames 1");
        // Three frames held on the floor charge 150 + 3 × 0.02 × 1500 = 240, and 240 × 0.02 gives
        // an upward velocity of 4.8.
        Assert.Equal((3 * 0.02f * 1500 + 150) * 0.02f, body.velocity.y, 3);
        Assert.True(Player.animation.IsPlaying("jump"));
        Assert.True(GameObject.Find("jump").audio.isPlaying);
        Play.Do("hold Jump", "frames 10", "let Jump", "frames 1");
        // Holding Jump in the air adds no charge, so the 4.8 only loses gravity over 11 frames:
        // 4.8 − 11 × 9.81 × 0.02 ≈ 2.642.
        Assert.Equal(4.8f - 11 * 9.81f * 0.02f, body.velocity.y, 3);
        Play.Do("frames 60", "hold Jump", "frames 14");
        // Fourteen held frames would charge 150 + 14 × 30 = 570, so the expected 8 = 400 × 0.02
        // shows the charge capped at 400.
        Assert.Equal(400 * 0.02f, body.velocity.y, 3);
    }

    [Fact]
    public void BananaGivesTenPointsAndSpinsAway()
    {
        StartLevel();
        Play.Do("frames 95");
        Assert.Contains("text \"POINTS 10\"", Play.Do("show"));
        Assert.True(GameObject.Find("pickup").audio.isPlaying);
        Assert.True(GameObject.Find("Banana").transform.position.y > 0.5f);
        Play.Do("frames 100");
        Assert.Null(GameObject.Find("Banana"));
    }

    [Fact]
    public void AttackKillsTheEnemyElseTouchingItCostsALife()
    {
        StartLevel();
        GameObject enemy = GameObject.Find("Enemy");
        Play.Do("frames 130", "hold Fire1", "frames 1", "let Fire1");
        Assert.True(Player.animation.IsPlaying("attack"));
        FramesUntil(() => enemy.animation.IsPlaying("die"));
        // 30 is the banana's 10, picked up on the way, plus 20 for the enemy; the aiming test
        // removes the banana and so expects just 20.
        Assert.Equal(30, PointsContainerBehaviour.Points);
        Assert.True(GameObject.Find("hit").audio.isPlaying);
        Assert.Same(enemy.transform.Find("Curve"), GameObject.Find("BloodFountain(Clone)").transform.parent);
        Play.Do("frames 10");
        Assert.True(enemy.transform.position.x > 10 && enemy.transform.position.y > 0.5f);
        // Killing the enemy first costs no life, so lives stay at 3.
        Assert.Equal(3, PointsContainerBehaviour.Lives);

        StartLevel();
        // In the second run there is no attack, and by frame 160 the player has run into the enemy
        // and lost a life.
        Play.Do("frames 160");
        Assert.Equal(2, PointsContainerBehaviour.Lives);
        Assert.True(Player.animation.IsPlaying("die"));
        Assert.Contains("text \"LIVES 2\"", Play.Do("show"));
    }

    [Fact]
    public void AimingSlowsTimeAndTheSpearKillsTheEnemy()
    {
        StartLevel();
        Object.Destroy(GameObject.Find("Banana"));
        Play.Do("frames 20", "mouse 750 300", "down", "frames 11");
        Assert.True(Player.animation.IsPlaying("aim"));
        // While the mouse is held ahead of the player, time runs at half speed and the shoot
        // sound's pitch follows timeScale.
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(Time.timeScale, GameObject.Find("shoot").audio.pitch);
        Assert.True(GameObject.Find("Pointer").renderer.sharedMaterial.color.a > 0.3f);
        Assert.InRange(GameObject.Find("Pointer").transform.position.x - Camera.main.transform.position.x, 5.7f, 5.9f);
        FramesUntil(() => GameObject.Find("Spear(Clone)") != null);
        Play.Do("up");
        Assert.True(GameObject.Find("shoot").audio.isPlaying);
        GameObject enemy = GameObject.Find("Enemy");
        FramesUntil(() => enemy.animation.IsPlaying("die"));
        Assert.Equal(20, PointsContainerBehaviour.Points);
        Assert.Same(enemy.transform.Find("Curve"), GameObject.Find("Spear(Clone)").transform.parent);
        Play.Do("frames 20");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheWallsSideKillsItsTopDoesNotAndFallingRestartsTheLevel()
    {
        StartLevel();
        // Dropped onto the top of the wall, the player must settle near y 1.5 and keep walking.
        Player.transform.position = new Vector3(24, 2, 0);
        Play.Do("frames 20");
        Assert.InRange(Player.transform.position.y, 1.45f, 1.55f);
        Assert.True(Player.animation.IsPlaying("walk"));

        StartLevel();
        GameObject player = Player;
        // Starting at x = 22 on the floor, the player runs into the wall's side, stops at x = 24
        // and dies.
        player.transform.position = new Vector3(22, 0, 0);
        FramesUntil(() => player.animation.IsPlaying("die"));
        Assert.Equal(24f, player.transform.position.x, 3);
        Assert.Equal(2, PointsContainerBehaviour.Lives);
        Assert.True(GameObject.Find("hit").audio.isPlaying);
        // The check relies on == null becoming true once the player object is destroyed; after
        // that scena1 is loaded again with lives still at 2.
        FramesUntil(() => player == null);
        Assert.Equal("scena1", Application.loadedLevelName);
        Assert.Contains("text \"LIVES 2\"", Play.Do("frames 1", "show"));
    }

    [Fact]
    public void WithNoLivesLeftTheGameOverPopupGrowsHoldsFadesAndReturnsToTheTitle()
    {
        StartLevel();
        PointsContainerBehaviour.Points = 50;   // and the banana's 10 on the way
        PointsContainerBehaviour.Lives = 1;
        FramesUntil(() => GameObject.Find("GameOver(Clone)") != null);
        fgSpriteTextMesh popup = Play.Get<fgSpriteTextMesh>("GameOver(Clone)");
        // With one life left, the next death brings up the GameOver popup: its size is near 2.5
        // after 50 frames with alpha about half, 1 after 150 frames, and about 2.5 again after
        // 250, while it stays centred on the camera.
        Play.Do("frames 50");
        Assert.InRange(popup.Size, 2.4f, 2.6f);
        Assert.InRange(popup.renderer.sharedMaterial.color.a, 0.45f, 0.55f);
        Assert.Equal(Camera.main.transform.position.x, popup.transform.position.x, 3);
        Play.Do("frames 100");
        Assert.InRange(popup.Size, 0.95f, 1.05f);
        Play.Do("frames 100");
        Assert.InRange(popup.Size, 2.3f, 2.7f);
        GameObject bgm = GameObject.Find("bgm");
        FramesUntil(() => Application.loadedLevelName == "TitleScreen");
        // Returning to the title destroys the level's bgm object, and the bgm the title makes
        // becomes MusicBehaviour.Instance; the high score of 60 is the 50 set plus the banana's
        // 10.
        Assert.True(bgm == null);
        Assert.Contains("text \"HIGH SCORE 60\"", Play.Do("frames 1", "show"));
        Assert.Same(GameObject.Find("bgm").GetComponent<MusicBehaviour>(), MusicBehaviour.Instance);
    }

    [Fact]
    public void PassingTheLimitLoadsTheEndingWithALifeBonus()
    {
        StartLevel();
        PointsContainerBehaviour.Points = 10;
        // x = 37.5 is past the level's limit: one frame loads Ending, adds 3000 to the 10 points
        // and raises lives from 3 to 4.
        Player.transform.position = new Vector3(37.5f, 0, 0);
        Play.Do("frames 1");
        Assert.Equal("Ending", Application.loadedLevelName);
        Assert.Equal(3010, PointsContainerBehaviour.Points);
        Assert.Equal(4, PointsContainerBehaviour.Lives);
    }
}
