// The scenes that the host builds in code, as Unity would load them: only the objects, names, tags, fields and blank
// placeholder art that the scripts look up or are given, and no level design beyond that.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Loaded on the first Text call and then shared by every text mesh in every scene built
    /// afterwards, since both fields are static and nothing here clears them.
    /// </summary>
    static TextAsset _font;
    static Material _fontMaterial;

    /// <summary>
    /// Maps each scene name to the method that builds it; Host.Main calls this before its first
    /// Runtime.Load, so every name here can be chosen by the first command-line argument.
    /// </summary>
    public static void Register()
    {
        Runtime.scenes["TitleScreen"] = TitleScreen;
        Runtime.scenes["scena1"] = Scena1;
        Runtime.scenes["Ending"] = Ending;
        Runtime.scenes["StorageExample"] = () => Example(typeof(fgStorageExample));
        Runtime.scenes["StatsExample"] = () => Example(typeof(fgStatsExample));
        Runtime.scenes["AudioExample"] = AudioExample;
        Runtime.scenes["SpriteExample"] = SpriteExample;
    }

    // An object built inactive: the caller sets the fields that the scene holds, then activates it
    static GameObject Make(string name, Vector3 position, params Type[] components)
    {
        GameObject go = new GameObject(name);
        // Deactivated before any component is added, because GameObject.AddComponent wakes a
        // component only when the object is active in the hierarchy; the caller's field values are
        // therefore in place before Active switches the object on through SetActive and
        // Runtime.Activate.
        go.SetActive(false);
        go.transform.position = position;
        // Types are added in the order given, and each type's missing RequireComponent types are
        // added ahead of it.
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static GameObject Active(GameObject go)
    {
        go.SetActive(true);
        return go;
    }

    static Camera MainCamera(Vector3 position, params Type[] components)
    {
        // The Camera is added before any extra component, such as CameraBehaviour in Scena1, so it
        // is already on the object when those are attached.
        GameObject go = Make("Main Camera", position, [typeof(Camera), .. components]);
        go.tag = "MainCamera";
        go.GetComponent<Camera>().isOrthoGraphic = true;
        return go.GetComponent<Camera>();
    }

    static Texture2D Blank(int width, int height) { return new Texture2D(width, height); }
    /// <summary>
    /// The sample count is seconds times 44100 at 44100 Hz, so the clip's length comes back as the
    /// seconds given: 0.5 s gives 22050 samples, and 22050 / 44100 = 0.5.
    /// </summary>
    static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

    static GameObject Sound(string name, float seconds, params Type[] components)
    {
        GameObject go = Make(name, Vector3.zero, [typeof(AudioSource), .. components]);
        go.audio.clip = Clip(name, seconds);
        return Active(go);
    }

    // Unity plays a scene's music source when the scene starts
    static GameObject Music()
    {
        // A 120-second clip, so it counts as playing for two minutes of game time after Play;
        // Sound has already activated the object when Play runs.
        GameObject go = Sound("bgm", 120, typeof(MusicBehaviour));
        go.audio.Play();
        return go;
    }

    static fgSpriteTextMesh Text(string name, string text, Vector3 position, params Type[] components)
    {
        if (_font == null)
        {
            // The font file is read from Assets/Fonts/Placeholder.fnt under the program's base
            // directory on first use; if it is missing, File.ReadAllText throws while the first
            // scene with text is being built.
            _font = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets", "Fonts", "Placeholder.fnt")));
            _fontMaterial = new Material();
            _fontMaterial.mainTexture = Blank(256, 256);
        }
        GameObject go = Make(name, position, [typeof(fgSpriteTextMesh), .. components]);
        fgSpriteTextMesh mesh = go.GetComponent<fgSpriteTextMesh>();
        mesh.settings.text = text;
        mesh.settings.bmFontTxt = _font;
        mesh.settings.fontMaterial = _fontMaterial;
        mesh.settings.anchor = fgSpriteTextMesh.TextMeshAnchor.Middle;
        mesh.settings.alignment = fgSpriteTextMesh.TextMeshAlignment.Center;
        // Returned inactive like every Make object; the caller activates the mesh's gameObject
        // once its settings are done.
        return mesh;
    }

    static GameObject Box(string name, Vector3 position, Vector3 size, params Type[] components)
    {
        // The BoxCollider is added first, so no MeshFilter exists when its OnAdded runs; it keeps
        // the default unit size until the next line sets the size given.
        GameObject go = Make(name, position, [typeof(BoxCollider), .. components]);
        ((BoxCollider)go.collider).size = size;
        return go;
    }

    static GameObject Quad(string name, Vector3 position, Color color, params Type[] components)
    {
        GameObject go = Make(name, position, [typeof(MeshRenderer), .. components]);
        Material material = new Material();
        material.color = color;
        go.renderer.material = material;
        return go;
    }

    static GameObject GameOver()
    {
        // Each call builds a fresh text object that is never activated here; it goes to
        // Runtime.Prefab, and the result is stored in a gameOverPrefab field, one for Scena1's
        // player and one for the Ending's white quad.
        return Runtime.Prefab(Text("GameOver", "GAME OVER", Vector3.zero, typeof(PopupTextBehaviour)).gameObject);
    }

    static void TitleScreen()
    {
        Active(MainCamera(new Vector3(0, 0, -10)).gameObject);
        Music();
        Active(Text("HighScore", "HIGH SCORE", new Vector3(0, 2, 0), typeof(HighScoreInit)).gameObject);
        // autoCreateCollider is set while each button is still inactive, so the flag is already in
        // place when Active switches it on.
        foreach (fgSpriteTextMesh button in new[] { Text("Start", "START", new Vector3(0, -1, 0), typeof(StartGameButtonBehaviour)), Text("Exit", "EXIT", new Vector3(0, -2.5f, 0), typeof(ExitButtonBehaviour)) })
        {
            button.settings.autoCreateCollider = true;
            Active(button.gameObject);
        }
        GameObject loading = Make("LoadingScreen", Vector3.zero, typeof(fgLoadingScreen));
        loading.GetComponent<fgLoadingScreen>().bgTexture = Blank(128, 64);
        loading.GetComponent<fgLoadingScreen>().desiredScreenHeight = 600;
        Active(loading);
    }

    static void Scena1()
    {
        Camera camera = MainCamera(new Vector3(3, 1, -10), typeof(CameraBehaviour));
        camera.GetComponent<CameraBehaviour>().limit = 40;
        camera.GetComponent<CameraBehaviour>().nextScene = "Ending";
        Active(camera.gameObject);
        Music();
        foreach (string sound in new[] { "hit", "jump", "shoot", "pickup" }) Sound(sound, 0.5f);
        // The floor spans x -15 to 55 with its top at y -0.5; the player and enemy, one unit tall
        // at y 0.1, start with their bottoms at -0.4, 0.1 above it, and fall onto it under
        // gravity.
        Active(Box("Floor", new Vector3(20, -1, 0), new Vector3(70, 1, 2)));
        // The wall covers x 24.5 to 25.5 and y -0.5 to 1, so it stands on the floor's top.
        Active(Box("Wall", new Vector3(25, 0.25f, 0), new Vector3(1, 1.5f, 2)));

        GameObject fountain = Runtime.Prefab(Make("BloodFountain", Vector3.zero));
        // The spear is built and wired while inactive and is never activated itself; it is handed
        // to Runtime.Prefab only after its Bullet tag and fountain are set.
        GameObject spear = Box("Spear", Vector3.zero, new Vector3(0.8f, 0.2f, 0.2f), typeof(Rigidbody), typeof(SpearBehaviour));
        spear.tag = "Bullet";
        spear.GetComponent<SpearBehaviour>().bloodFountainPrefab = fountain;

        GameObject player = Box("Player", new Vector3(0, 0.1f, 0), Vector3.one, typeof(Rigidbody), typeof(Animation), typeof(PlayerBehaviour));
        // Walk, jump and die last 1 second, attack 0.2 and aim 0.5; in the Animation stub, a state
        // stops once its time reaches that length.
        foreach (string clip in new[] { "walk", "jump", "die" }) player.animation.AddClip(clip, 1);
        player.animation.AddClip("attack", 0.2f);
        player.animation.AddClip("aim", 0.5f);
        PlayerBehaviour behaviour = player.GetComponent<PlayerBehaviour>();
        behaviour.speed = 3;
        behaviour.bulletPrefab = Runtime.Prefab(spear);
        behaviour.bloodFountainPrefab = fountain;
        behaviour.gameOverPrefab = GameOver();
        Active(player);
        Active(Quad("Pointer", Vector3.zero, Color.white, typeof(PointerBehaviour)));

        // y steps down by 0.5 per label, so POINTS gets the alignment offset (0.2, -0.2) and LIVES
        // gets (0.2, -0.7).
        float y = -0.2f;
        foreach (fgSpriteTextMesh corner in new[] { Text("PointsContainer", "POINTS", Vector3.zero, typeof(PointsContainerBehaviour)), Text("LivesContainer", "LIVES", Vector3.zero) })
        {
            corner.settings.anchor = fgSpriteTextMesh.TextMeshAnchor.Top;
            corner.settings.alignment = fgSpriteTextMesh.TextMeshAlignment.Left;
            corner.baseSettings.spriteCamera = camera;
            corner.baseSettings.cameraXAlign = fgSpriteBase.XAlign.Left;
            corner.baseSettings.cameraYAlign = fgSpriteBase.YAlign.Top;
            corner.baseSettings.cameraAlignmentOffset = new Vector3(0.2f, y, 0);
            Active(corner.gameObject);
            y -= 0.5f;
        }

        GameObject enemy = Box("Enemy", new Vector3(10, 0.1f, 0), Vector3.one, typeof(Rigidbody), typeof(Animation), typeof(EnemyBehaviour));
        enemy.tag = "Enemy";
        foreach (string clip in new[] { "walk", "jump", "die" }) enemy.animation.AddClip(clip, 1);
        // Curve is made with new GameObject rather than Make, so it is active itself from the
        // start. It is placed at the enemy's position before parenting, and the parent setter
        // keeps the world position, so its local position becomes zero. While the enemy is
        // inactive, it counts as inactive in the hierarchy.
        GameObject curve = new GameObject("Curve");
        curve.transform.position = enemy.transform.position;
        curve.transform.parent = enemy.transform;
        Active(enemy);
        // The banana is a trigger with no Rigidbody, so Physics.Touch reports it only against
        // objects that have one, such as the player or enemy, and sends OnTriggerEnter instead of
        // pushing anything out.
        GameObject banana = Box("Banana", new Vector3(6, 0.3f, 0), new Vector3(0.5f, 0.5f, 0.5f), typeof(BananaBehaviour));
        banana.collider.isTrigger = true;
        Active(banana);
    }

    static void Ending()
    {
        Active(MainCamera(new Vector3(0, 0, -10)).gameObject);
        Music();
        // The ending texture starts 10 below the camera at z 1, behind the white quad at z 0.5,
        // and StartY is given the same -10.
        GameObject texture = Quad("EndingTexture", new Vector3(0, -10, 1), Color.white, typeof(EndingTextureMovement));
        texture.GetComponent<EndingTextureMovement>().StartY = -10;
        Active(texture);
        GameObject white = Quad("White", new Vector3(0, 0, 0.5f), new Color(1, 1, 1, 0), typeof(EndingWhite));
        white.GetComponent<EndingWhite>().gameOverPrefab = GameOver();
        Active(white);
    }

    static void Example(Type behaviour)
    {
        Active(MainCamera(new Vector3(0, 0, -10)).gameObject);
        Active(Make(behaviour.Name, Vector3.zero, behaviour));
    }

    static void AudioExample()
    {
        Active(MainCamera(new Vector3(0, 0, -10)).gameObject);
        GameObject go = Make("fgAudioExample", Vector3.zero, typeof(fgAudioExample));
        fgAudioExample example = go.GetComponent<fgAudioExample>();
        example.singleAudioClip = Clip("single", 2);
        example.multipleAudioClips = new[] { Clip("random1", 1), Clip("random2", 2), Clip("random3", 3) };
        example.music = Clip("music", 10);
        Active(go);
    }

    static void SpriteExample()
    {
        Camera camera = MainCamera(new Vector3(0, 0, -10));
        Active(camera.gameObject);
        fgSpriteGroup group = Make("SpriteGroup", Vector3.zero, typeof(fgSpriteGroup)).GetComponent<fgSpriteGroup>();
        group.textures = new[] { Blank(128, 64), Blank(128, 64), Blank(128, 64), Blank(64, 64), Blank(48, 64), Blank(32, 64) };
        group.material = new Material();
        Active(group.gameObject);
        group.RebuildAtlas();   // what Unity's editor does, whose scene then holds the atlas

        fgSpriteMesh button = Make("Button", Vector3.zero, typeof(fgSpriteMesh)).GetComponent<fgSpriteMesh>();
        button.settings.spriteGroup = group;
        button.settings.buttonOverSprite = 1;
        button.settings.buttonDownSprite = 2;
        button.settings.autoCreateCollider = true;
        button.baseSettings.spriteCamera = camera;
        button.baseSettings.cameraXAlign = fgSpriteBase.XAlign.Center;
        button.baseSettings.cameraYAlign = fgSpriteBase.YAlign.Middle;
        button.baseSettings.typeOfButton = fgSpriteBase.ButtonType.Tap;
        // The label sits 0.1 nearer the camera than the button. It is parented while the button is
        // still inactive, so SetActive(true) leaves it inactive in the hierarchy, and its
        // components are not woken until the button is activated below.
        fgSpriteTextMesh label = Text("Label", "Stop!", new Vector3(0, 0, -0.1f));
        label.transform.parent = button.transform;
        label.gameObject.SetActive(true);

        fgSpriteAnimation animation = Make("Animated", new Vector3(0, -2.5f, 0), typeof(fgSpriteAnimation)).GetComponent<fgSpriteAnimation>();
        animation.GetComponent<fgSpriteMesh>().settings.spriteGroup = group;
        animation.GetComponent<fgSpriteMesh>().settings.sprite = 3;
        fgSpriteAnimation.AnimationObject walk = new fgSpriteAnimation.AnimationObject();
        walk.id = "Walk";
        walk.type = fgSpriteAnimation.AnimationObject.Type.Loop;
        walk.frames = new List<int> { 3, 4, 5 };
        animation.animations.Add(walk);
        animation.playAutomatically = 0;

        fgSpriteExample example = Make("fgSpriteExample", Vector3.zero, typeof(fgSpriteExample)).GetComponent<fgSpriteExample>();
        example.mySpriteMeshButton = button;
        example.myAnimatedSpriteMesh = animation.GetComponent<fgSpriteMesh>();
        example.clickSound = Clip("click", 0.3f);
        // Activated in this order, with fgSpriteExample last, after the button and animated sprite
        // that it holds references to.
        Active(button.gameObject);
        Active(animation.gameObject);
        Active(example.gameObject);
    }
}
