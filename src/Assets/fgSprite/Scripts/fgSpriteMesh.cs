/*
 * Sprite component that draws one entry of an fgSpriteGroup atlas and can act as a button.
 * Property setters store into settings and rebuild through UpdateMesh. InternalMeshUpdate hands
 * the chosen sprite index and colour to a mesh or skinned renderer and can fit a trigger box to
 * the result. While enabled, the component listens to its group's OnRebuiltAtlas. The base button
 * hooks redraw it with the over, down or normal sprite and colour.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("ElbeNix/2D/SpriteMesh")]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class fgSpriteMesh : fgSpriteBase
{
    public enum Anchor
    {
        FromTexture,
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

	public enum RenderType
	{
		Mesh,
		Skinned,
	}

	[System.Serializable]
	public class SpriteSettings
	{
		public fgSpriteGroup		spriteGroup;

		public int                  sprite;
        public float                size = 1.0f;
        
		public Color                spriteColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		public bool                 autoCreateCollider;
		
		public Anchor               spriteAnchor = Anchor.MiddleCenter;
		public Vector3              spriteAnchorOffset = Vector3.zero;

		public Vector4              bleedCompensation = Vector4.zero;

        public RenderType           renderType;

		public int                  buttonOverSprite;
		public Color                buttonOverColor = new Color(0.8f, 0.8f, 0.8f, 1.0f);

        public int                  buttonDownSprite;
        public Color                buttonDownColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}

	[HideInInspector]
    public SpriteSettings           settings = new SpriteSettings();

    private fgSpriteAnimation		_spriteAnimation;
	private fgSpriteTextMesh        _spriteTextMesh;

    /// <summary>
    /// OnDisable runs before the field changes so the handler is removed from the old group.
    /// OnEnable then subscribes to the new group only when the object is active, and the mesh is
    /// rebuilt either way.
    /// </summary>
    public fgSpriteGroup SpriteGroup
    {
        get { return settings.spriteGroup; }
        set
        {
            if (settings.spriteGroup != value)
            {
                OnDisable();
                settings.spriteGroup = value;
                if (gameObject.activeInHierarchy)
                    OnEnable();
                UpdateMesh();
            }
        }
    }

	public float Size
	{
		get { return settings.size; }
		set
		{
			if (settings.size != value)
			{
				settings.size = value;
				UpdateMesh();
			}
		}
	}

	public Color SpriteColor
	{
		get { return settings.spriteColor; }
		set
		{
			if (settings.spriteColor != value)
			{
				settings.spriteColor = value;
				UpdateMesh();
			}
		}
	}

    public bool AutoCreateCollider
    {
        get { return settings.autoCreateCollider; }
        set
        {
            if (settings.autoCreateCollider != value)
            {
                settings.autoCreateCollider = value;
                UpdateMesh();
            }
        }
    }

	public int Sprite
	{
		get { return settings.sprite; }
		set
		{
			if (settings.sprite != value)
			{
				settings.sprite = value;
				UpdateMesh();
			}
		}
	}
 
	public Anchor SpriteAnchor
	{
		get { return settings.spriteAnchor; }
		set
		{
			if (settings.spriteAnchor != value)
			{
				settings.spriteAnchor = value;
				UpdateMesh();
			}
		}
	}

	public Vector3 SpriteAnchorOffset
	{
		get { return settings.spriteAnchorOffset; }
		set
		{
			if (settings.spriteAnchorOffset != value)
			{
				settings.spriteAnchorOffset = value;
				UpdateMesh();
			}
		}
	}

	public Vector4 BleedCompensation
	{
		get { return settings.bleedCompensation; }
		set
		{
			if (settings.bleedCompensation != value)
			{
				settings.bleedCompensation = value;
				UpdateMesh();
			}
		}
    }

    public RenderType SpriteRenderType
	{
        get { return settings.renderType; }
		set
		{
            if (settings.renderType != value)
			{
                settings.renderType = value;
				UpdateMesh();
			}
		}
	}

    /// <summary>
    /// The four button-state setters below do not rebuild the mesh; the new values show the next
    /// time a hover or press redraws the sprite.
    /// </summary>
    public int ButtonOverSprite
    {
        get { return settings.buttonOverSprite; }
        set
        {
            settings.buttonOverSprite = value;
        }
    }

    public Color ButtonOverColor
    {
        get { return settings.buttonOverColor; }
        set
        {
            settings.buttonOverColor = value;
        }
    }

    public int ButtonDownSprite
    {
        get { return settings.buttonDownSprite; }
        set
        {
            settings.buttonDownSprite = value;
        }
    }

    public Color ButtonDownColor
    {
        get { return settings.buttonDownColor; }
        set
        {
            settings.buttonDownColor = value;
        }
    }

    /// <summary>
    /// Both lookups are cached after the first successful find; a null result is searched again on
    /// the next access.
    /// </summary>
    public fgSpriteAnimation SpriteAnimation
	{
        get { if (_spriteAnimation == null) _spriteAnimation = GetComponent<fgSpriteAnimation>(); return _spriteAnimation; }
	}

	public fgSpriteTextMesh SpriteTextMesh
	{
		get { if (_spriteTextMesh == null) _spriteTextMesh = GetComponentInChildren<fgSpriteTextMesh>(); return _spriteTextMesh; }
	}

	/// <summary>
	/// Applies the group's material before the base Awake builds the mesh.
	/// </summary>
	protected override void Init()
    {
		if (settings.spriteGroup != null)
			renderer.material = settings.spriteGroup.material;
		
		base.Init();
    }

	/// <summary>
	/// Pairs with OnDisable so repacking the atlas rebuilds this mesh only while the component is
	/// enabled.
	/// </summary>
	void OnEnable()
    {
		if (settings.spriteGroup != null)
			settings.spriteGroup.OnRebuiltAtlas += UpdateMesh;
    }

	void OnDisable()
    {
		if (settings.spriteGroup != null)
			settings.spriteGroup.OnRebuiltAtlas -= UpdateMesh;
    }

	/// <summary>
	/// Drives the inherited button logic once per frame.
	/// </summary>
	void Update()
	{
		UpdateButton();
	}

	protected override void UpdateMesh()
	{
		InternalMeshUpdate(Sprite, SpriteColor);
	}

	/// <summary>
	/// Draws pSprite in pMeshColor, not the stored sprite and colour, so the button hooks can show
	/// alternate states without changing settings. It returns early when there is no group.
	/// </summary>
	void InternalMeshUpdate(int pSprite, Color pMeshColor)
	{
        if (settings.spriteGroup == null)
			return;

		renderer.material = settings.spriteGroup.material;
		
        switch (settings.renderType)
		{
		    case RenderType.Mesh:       fgSpriteRendererMesh.Render(this, pSprite, _mesh, renderer, pMeshColor); break;
		    // The skinned path works on the MeshFilter, so _mesh is re-read afterwards; the
		    // collider code below then uses whatever mesh the filter holds.
		    case RenderType.Skinned:    fgSpriteRendererSkinned.Render(this, pSprite, GetComponent<MeshFilter>(), renderer, pMeshColor); _mesh = GetComponent<MeshFilter>().sharedMesh; break;
		}

		// pSprite must be a valid index into the group's textureData, which RebuildAtlas fills one
		// entry per texture.
		int spriteWidth = (int)SpriteGroup.textureData[pSprite].cropRect.width;
		int spriteHeight = (int)SpriteGroup.textureData[pSprite].cropRect.height;

		if (settings.autoCreateCollider)
		{
		    BoxCollider boxCollider = collider as BoxCollider;
		    if (boxCollider == null)
		    {
                if (collider != null)
                    DestroyImmediate(collider);
                boxCollider = gameObject.AddComponent<BoxCollider>();
		    }
		    // The centre is taken from the renderer's vertex order, vertices 1 and 2 for x and 0
		    // and 1 for y, so changing that order moves the collider.
		    boxCollider.center = new Vector3((_mesh.vertices[1].x + _mesh.vertices[2].x) / 2, (_mesh.vertices[0].y + _mesh.vertices[1].y) / 2, 0); 
		    // Example: a 64×32 crop at Size 2 gives a 1.28 × 0.64 box, then 0.1 of depth is added.
		    boxCollider.size = new Vector3(spriteWidth, spriteHeight, 0) * (Size * SizeMod);
            boxCollider.size += Vector3.forward * 0.1f;
            boxCollider.isTrigger = true;
		}
    }

    /// <summary>
    /// The three hooks are reached by name from the base class signals and redraw this sprite in
    /// the normal, over or down state.
    /// </summary>
    protected override void OnButtonOut()
    {
        InternalMeshUpdate(Sprite, SpriteColor);
    }

    protected override void OnButtonOver()
    {
        InternalMeshUpdate(ButtonOverSprite, ButtonOverColor);
    }

    protected override void OnButtonDown()
    {
        InternalMeshUpdate(ButtonDownSprite, ButtonDownColor);
    }

    /// <summary>
    /// Goes through the Size setter, so the mesh is rebuilt only when the size changes.
    /// </summary>
    protected override void SetPixelPerfectSize(float pSize)
    {
        Size = pSize;
    }
}
