/*
 * Drives the SpriteExample scene to check the sprite code: a button that stops and restarts an
 * animation, meshes built from the sprite group's atlas, frame-by-frame animation, text layout,
 * button events and camera alignment. The expected vertices follow one scale, in which a pixel is
 * 0.01 units times Size, so at Size 2 a sprite 128 pixels wide spans 2.56 units.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class SpriteTests
{
    /// <summary>
    /// Gives the vertices of the shared mesh on the component's MeshFilter, as the mesh code last
    /// wrote them.
    /// </summary>
    static Vector3[] Vertices(Component c) { return c.GetComponent<MeshFilter>().sharedMesh.vertices; }

    [Fact]
    public void SpriteExampleButtonStopsAndRestartsTheAnimation()
    {
        Play.Start("SpriteExample");
        fgSpriteAnimation animation = Play.Get<fgSpriteAnimation>("Animated");
        // The button lies under screen point (400, 300); the first click must stop the animation,
        // relabel the button to Play! and sound the click, and the second click restarts the
        // animation.
        string shown = Play.Do("mouse 400 300", "frames 1", "down", "frames 1", "up", "frames 1", "show");
        Assert.Contains("text \"Play!\"", shown);
        Assert.Contains("sound click", shown);
        Assert.False(animation.IsPlaying);
        Assert.Contains("text \"Stop!\"", Play.Do("down", "frames 1", "up", "frames 1", "show"));
        Assert.True(animation.IsPlaying);
    }

    [Fact]
    public void SpriteMeshDrawsTheGroupsSpriteByAnchorBleedAndRenderType()
    {
        Play.Start("SpriteExample");
        fgSpriteMesh mesh = Play.Get<fgSpriteMesh>("Button");
        fgSpriteGroup group = mesh.SpriteGroup;
        mesh.Size = 2;
        // With the centred anchor at Size 2, sprite 0 is 128 × 64 pixels, so it is 128 × 0.02 =
        // 2.56 wide, and x runs ±1.28 and y ±0.64; uv[2].x = 128/1024 is its right edge in a
        // 1024-pixel atlas.
        Assert.Equal(new[] { new Vector3(-1.28f, -0.64f, 0), new Vector3(-1.28f, 0.64f, 0), new Vector3(1.28f, 0.64f, 0), new Vector3(1.28f, -0.64f, 0) }, Vertices(mesh));
        Assert.Equal(new Vector2(128f / 1024, 1), mesh.GetComponent<MeshFilter>().sharedMesh.uv[2]);
        mesh.SpriteAnchor = fgSpriteMesh.Anchor.UpperRight;
        // UpperRight puts the sprite's upper right corner at the origin, which moves vertex 0 to
        // (−2.56, −1.28).
        Assert.Equal(new Vector3(-2.56f, -1.28f, 0), Vertices(mesh)[0]);
        mesh.SpriteAnchor = fgSpriteMesh.Anchor.LowerCenter;
        Assert.Equal(new Vector3(-1.28f, 0, 0), Vertices(mesh)[0]);
        mesh.SpriteAnchor = fgSpriteMesh.Anchor.FromTexture;
        mesh.SpriteAnchorOffset = new Vector3(10, 5, 1);
        // FromTexture takes the offset in pixels, so (10, 5, 1) × 0.02 = (0.2, 0.1, 0.02) places
        // vertex 0.
        Assert.Equal(new Vector3(0.2f, 0.1f, 0.02f), Vertices(mesh)[0]);

        mesh.Sprite = 3;
        mesh.SpriteColor = Color.black;
        mesh.BleedCompensation = new Vector4(2, 4, 6, 8);
        Mesh drawn = mesh.GetComponent<MeshFilter>().sharedMesh;
        // Sprite 3 is 64 pixels square, and bleed (2, 4, 6, 8) trims the left, top, right and
        // bottom in pixels: vertex 0 = (0.2 + 2 × 0.02, 0.1 + 8 × 0.02) and vertex 2 = (0.2 + 58 ×
        // 0.02, 0.1 + 60 × 0.02), with the uvs moved by the same pixels.
        Assert.Equal(new Vector3(0.24f, 0.26f, 0.02f), drawn.vertices[0]);
        Assert.Equal(new Vector3(1.36f, 1.3f, 0.02f), drawn.vertices[2]);
        Assert.Equal(new Vector2(group.uvRectangles[3].x + 2f / 1024, 8f / 64), drawn.uv[0]);
        Assert.Equal(new Vector2(group.uvRectangles[3].x + 58f / 1024, 60f / 64), drawn.uv[2]);
        Assert.Equal(Color.black, drawn.colors[3]);
        BoxCollider box = (BoxCollider)mesh.collider;
        // The collider keeps the untrimmed square, 64 × 0.02 = 1.28 on a side.
        Assert.Equal(new Vector3(1.28f, 1.28f, 0.1f), box.size);

        mesh.BleedCompensation = Vector4.zero;
        Vector3[] asMesh = Vertices(mesh);
        mesh.SpriteRenderType = fgSpriteMesh.RenderType.Skinned;
        // Switching to Skinned must give the same vertices.
        Assert.Equal(asMesh, Vertices(mesh));
        mesh.Sprite = 4;
        // The centre minus the (0.2, 0.1) offset gives half-extents of 0.48 and 0.64, so sprite 4
        // is 48 × 64 pixels at 0.02 units each.
        Assert.Equal(new Vector3(0.68f, 0.74f, 0), box.center);

        group.textures[4] = new Texture2D(16, 16);
        group.RebuildAtlas();
        // After a 16 × 16 texture is swapped in and the atlas rebuilt, the mesh and collider
        // follow it: 0.2 + 16 × 0.02 = 0.52, 0.1 + 0.32 = 0.42, and the collider is 0.32.
        Assert.Equal(new Vector3(0.52f, 0.42f, 0.02f), Vertices(mesh)[2]);
        Assert.Equal(new Vector3(0.32f, 0.32f, 0.1f), box.size);

        fgSpriteGroup other = ((GameObject)GameObject.Instantiate(group.gameObject)).GetComponent<fgSpriteGroup>();
        mesh.SpriteGroup = other;
        other.textures[4] = new Texture2D(8, 8);
        other.RebuildAtlas();
        // Once the mesh uses the copied group, rebuilding that group with an 8 × 8 texture resizes
        // the collider to 8 × 0.02 = 0.16.
        Assert.Equal(new Vector3(0.16f, 0.16f, 0.1f), box.size);
    }

    [Fact]
    public void SpriteAnimationLoopsRunsOnceStopsAndResumes()
    {
        Play.Start("SpriteExample");
        fgSpriteAnimation animation = Play.Get<fgSpriteAnimation>("Animated");
        fgSpriteMesh mesh = animation.GetComponent<fgSpriteMesh>();
        Assert.Equal("Walk", animation.CurrentAnimationID);
        Play.Do("frames 5");
        // The asserts fit five host frames per animation frame over three frames showing sprites
        // 3, 4 and 5: frame 1 (sprite 4) after 5 frames, and frame 0 (sprite 3) after 15.
        Assert.Equal(1, animation.CurrentFrame);
        Assert.Equal(4, mesh.Sprite);
        Play.Do("frames 10");
        Assert.Equal(3, mesh.Sprite);
        // Stop(2) runs on to frame 2, sprite 5, and halts there; Play then resumes from that frame
        // and wraps round to sprite 3.
        animation.Stop(2);
        Play.Do("frames 10");
        Assert.False(animation.IsPlaying);
        Assert.Equal(5, mesh.Sprite);
        animation.Play();
        Play.Do("frames 5");
        Assert.Equal(3, mesh.Sprite);

        animation.animations[0].type = fgSpriteAnimation.AnimationObject.Type.Once;
        // Set to Once and started at frame 1, the animation ends and stays on its last frame,
        // frame 2.
        animation.Play("Walk", 1);
        Play.Do("frames 30");
        Assert.False(animation.IsPlaying);
        Assert.Equal(2, animation.CurrentFrame);
        Assert.Equal(5, mesh.Sprite);
    }

    [Fact]
    public void TextMeshLaysOutWrapsAnchorsAlignsAndColours()
    {
        Play.Start("SpriteExample");
        fgSpriteTextMesh text = Play.Get<fgSpriteTextMesh>("Label");
        text.transform.parent = null;
        text.Text = "AB";
        // "AB" centred gives two glyph quads, eight vertices spanning ±0.21 by ±0.14; vertex 0 is
        // the first glyph's top left and vertex 6 the second glyph's bottom right.
        Assert.Equal(new Vector3(-0.21f, 0.14f, 0), Vertices(text)[0]);
        Assert.Equal(new Vector3(0.21f, -0.14f, 0), Vertices(text)[6]);
        text.Alignment = fgSpriteTextMesh.TextMeshAlignment.Right;
        text.Anchor = fgSpriteTextMesh.TextMeshAnchor.Top;
        Assert.Equal(new Vector3(-0.43f, -0.02f, 0), Vertices(text)[0]);
        text.Alignment = fgSpriteTextMesh.TextMeshAlignment.Left;
        text.Anchor = fgSpriteTextMesh.TextMeshAnchor.Bottom;
        text.Size = 2;
        Assert.Equal(new Vector3(0.02f, 0.6f, 0), Vertices(text)[0]);

        text.Size = 1;
        text.MaxWidth = 0.5f;
        text.LineSpacing = 8;
        text.Text = "AB CD EF";
        Vector3[] vertices = Vertices(text);
        // A MaxWidth of 0.5 puts each two-letter word on its own line: six letters give 24
        // vertices, since the spaces add none, and the lines sit 0.4 apart with LineSpacing 8.
        Assert.Equal(24, vertices.Length);
        Assert.Equal(new Vector3(0.01f, 1.1f, 0), vertices[0]);
        Assert.Equal(new Vector3(0.01f, 0.7f, 0), vertices[8]);
        Assert.Equal(new Vector3(0.01f, 0.3f, 0), vertices[16]);
        text.MaxWidth = 1.2f;
        // At 1.2 units "AB CD" fits on one line, so D (vertex 12) sits on the upper of two lines,
        // at y 0.7.
        Assert.Equal(new Vector3(0.57f, 0.7f, 0), Vertices(text)[12]);

        text.Colors = new[] { Color.black, Color.white };
        Color[] colors = text.GetComponent<MeshFilter>().sharedMesh.colors;
        // With two colours, the first goes on vertices 0 and 3 of each quad and the second on
        // vertices 1 and 2.
        Assert.Equal(new[] { Color.black, Color.white, Color.white, Color.black }, new[] { colors[0], colors[1], colors[2], colors[3] });
        text.AutoCreateCollider = true;
        // AutoCreateCollider boxes the two-line text at 0.98 by 0.68.
        Assert.Equal(new Vector3(0.98f, 0.68f, 0.1f), ((BoxCollider)text.collider).size);

        text.BmFontTxt = new TextAsset("common lineHeight=32 scaleW=256 scaleH=256\nchar id=65 width=20 height=20 yoffset=2\nchar id=103 width=20 height=20 yoffset=12");
        text.Text = "Ag";
        // With BMFont data, g's yoffset of 12 against A's 2 lowers it by 10 pixels, which is 0.1
        // units at Size 1.
        Assert.Equal(Vertices(text)[0].y - 0.1f, Vertices(text)[4].y, 4);
    }

    [Fact]
    public void ButtonsSignalEachTypeWithTheirLooks()
    {
        Play.Start("SpriteExample");
        fgSpriteMesh button = Play.Get<fgSpriteMesh>("Button");
        fgSpriteTextMesh label = button.SpriteTextMesh;
        label.ButtonDownColors = new[] { Color.black, Color.black };
        int clicks = 0;
        button.OnButtonClicked += () => clicks++;
        // Hovering shows ButtonOverColor, and pressing shows sprite 2 and the label's
        // ButtonDownColors; a click counts only on release over the button.
        Play.Do("mouse 400 300", "frames 1");
        Assert.Equal(button.ButtonOverColor, button.GetComponent<MeshFilter>().sharedMesh.colors[0]);
        Play.Do("down", "frames 1");
        Assert.Equal(button.SpriteGroup.uvRectangles[2].x, button.GetComponent<MeshFilter>().sharedMesh.uv[0].x);
        Assert.Equal(Color.black, label.GetComponent<MeshFilter>().sharedMesh.colors[0]);
        Assert.Equal(0, clicks);
        Play.Do("up", "frames 1");
        Assert.Equal(1, clicks);
        // Pressed, dragged off to (10, 10) and released: this gives no click, and the colour goes
        // back to SpriteColor.
        Play.Do("down", "frames 1", "mouse 10 10", "frames 1", "up", "frames 1");
        Assert.Equal(1, clicks);
        Assert.Equal(button.SpriteColor, button.GetComponent<MeshFilter>().sharedMesh.colors[0]);

        // Down fires once on press (count 2); DownRepeat fires on each of the three held frames
        // (count 5); Up fires on release even away from the button (count 6).
        button.TypeOfButton = fgSpriteBase.ButtonType.Down;
        Play.Do("mouse 400 300", "down", "frames 1");
        Assert.Equal(2, clicks);
        button.TypeOfButton = fgSpriteBase.ButtonType.DownRepeat;
        Play.Do("up", "frames 1", "down", "frames 3", "up", "frames 1");
        Assert.Equal(5, clicks);
        button.TypeOfButton = fgSpriteBase.ButtonType.Up;
        Play.Do("down", "frames 2");
        Assert.Equal(5, clicks);
        Play.Do("mouse 10 10", "up", "frames 1");
        Assert.Equal(6, clicks);

        Assert.True(button.IsScreenPositionOverButton(new Vector2(400, 300)));
        Assert.False(button.IsTouchOverButton(new Touch { position = new Vector2(400, 100) }));
        TextWriter standardError = Console.Error;
        StringWriter errors = new StringWriter();
        // Console.Error is redirected to capture the message the label gives as a Tap button with
        // no collider, and then restored.
        Console.SetError(errors);
        label.SpriteCamera = Camera.main;
        label.TypeOfButton = fgSpriteBase.ButtonType.Tap;
        Assert.False(label.IsMouseOverButton());
        Console.SetError(standardError);
        Assert.Contains("button (Label) has no collider", errors.ToString());
    }

    [Fact]
    public void AlignmentFollowsScreenAndCameraWithLookAtAndPixelPerfect()
    {
        Play.Start("SpriteExample");
        fgSpriteMesh button = Play.Get<fgSpriteMesh>("Button");
        Camera camera = Camera.main;
        button.CameraAlignOffset = new Vector3(0.5f, 0, 0);
        button.CameraXAlign = fgSpriteBase.XAlign.Right;
        button.CameraYAlign = fgSpriteBase.YAlign.Top;
        // Right and Top with a 0.5 offset give x = half-height 5 × aspect 800/600 + 0.5 and y = 5;
        // at 600 × 600 the aspect is 1, so x becomes 5.5.
        Assert.Equal(new Vector3(800f / 600 * 5 + 0.5f, 5, 0), button.transform.position);
        Play.Do("screen 600 600", "frames 1");
        Assert.Equal(new Vector3(5.5f, 5, 0), button.transform.position);
        camera.transform.position = new Vector3(1, -1, -10);
        button.CameraXAlign = fgSpriteBase.XAlign.Left;
        button.CameraYAlign = fgSpriteBase.YAlign.Bottom;
        Play.Do("frames 1");
        // With the camera at (1, −1, −10), Left and Bottom give x = 1 − 5 + 0.5 = −3.5 and y = −1
        // − 5 = −6, and the button is 10 units away along z.
        Assert.Equal(new Vector3(-3.5f, -6, 0), button.transform.position);
        Assert.Equal(10f, button.DistanceToSpriteCamera(), 4);

        camera.transform.rotation = Quaternion.Euler(20, 30, 0);
        button.LookAtCamera = fgSpriteBase.LookAt.Yaxis;
        Play.Do("frames 1");
        // Yaxis copies only the camera's yaw of 30, while Full copies both the pitch and the yaw.
        Assert.Equal(new Vector3(0, 30, 0), button.transform.rotation.eulerAngles);
        button.LookAtCamera = fgSpriteBase.LookAt.Full;
        Play.Do("frames 1");
        Assert.Equal(new Vector3(20, 30, 0), button.transform.rotation.eulerAngles);

        camera.transform.rotation = Quaternion.identity;
        button.MakePixelPerfect(600, camera);
        // Orthographic: 5 units over 300 half-height pixels, divided by 0.01 units per sprite
        // pixel, gives a Size of about 1.667.
        Assert.Equal(5f / 300 / 0.01f, button.Size, 4);
        camera.isOrthoGraphic = false;
        button.MakePixelPerfect(600, camera);
        // Perspective at distance 10 with a 30° half-angle: tan 30° × 10 ≈ 5.77 units over 300
        // pixels gives a Size of about 1.925.
        Assert.Equal(Mathf.Tan(30 * Mathf.Deg2Rad) * 10 / 300 / 0.01f, button.Size, 4);
    }
}
