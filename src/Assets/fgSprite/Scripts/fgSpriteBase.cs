/*
 * Base behaviour for sprite meshes that can follow a camera and also act as screen buttons. Awake
 * calls the Init and UpdateMesh hooks, which subclasses override to build the mesh. LateUpdate
 * pins the object to a screen edge or centre through UpdateAlignment whenever the screen size or
 * camera position changes, then optionally turns it to match the camera. Button behaviour runs
 * only when a subclass calls UpdateButton each frame. It raycasts the pointer against this
 * object's colliders, keeps hover and press state in private fields, and sends over, down and out
 * calls by name to this object and its child sprites before raising OnButtonClicked.
 * MakePixelPerfect derives a size from a camera and passes it to SetPixelPerfectSize.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class fgSpriteBase : MonoBehaviour
{
    /// <summary>
    /// Serialized store for the camera, alignment, button and facing options; the properties below
    /// read and write these fields rather than keeping copies.
    /// </summary>
    [System.Serializable]
    public class BaseSettings
    {
        public Camera spriteCamera;

        public XAlign cameraXAlign;
        public YAlign cameraYAlign;
        public Vector3 cameraAlignmentOffset = Vector3.zero;

        public ButtonType typeOfButton;
        public LookAt cameraLookAt;

        public int pixelPerfectScreenHeight = 480;
    }

    public enum ButtonType
    {
        None,
        Tap,
        Down,
        DownRepeat,
        Up
    }

	public enum LookAt
	{
		None,
		Full,
		Yaxis,
	}

    public enum XAlign
    {
        No,
        Left,
        Center,
        Right,
    }

    public enum YAlign
    {
        No,
        Top,
        Middle,
        Bottom,
    }

    /// <summary>
    /// Scale from sprite pixels to world units shared with subclasses: at size 1 a 64-pixel-wide
    /// sprite spans 64 × 0.01 = 0.64 units, and MakePixelPerfect divides by this value to turn
    /// world units per pixel back into a size.
    /// </summary>
    public const float				SizeMod				= 0.01f;

	protected Mesh					_mesh				= null;
    /// <summary>
    /// LateUpdate compares this screen size and the next field's camera position with the current
    /// ones, so alignment is recomputed only after a change; camera rotation is not tracked.
    /// </summary>
    private Vector2                 _prevScreenSize     = Vector2.zero;
    private Vector3                 _cameraOldPosition  = Vector3.zero;
    /// <summary>
    /// Reused as the out target of every pointer raycast, so each test overwrites the previous hit.
    /// </summary>
    private RaycastHit              _raycastHit         = new RaycastHit();
    /// <summary>
    /// Pointer position at the last hover test; hover is re-evaluated only after the pointer moves
    /// away from it.
    /// </summary>
    private Vector3                 _lastOverPosition   = Vector3.zero;
    /// <summary>
    /// Pointer position when a Tap press began, used to cancel the press once the pointer drifts
    /// too far.
    /// </summary>
    private Vector3                 _lastFingerPosition = Vector3.zero;

    /// <summary>
    /// Set from a press over the button until release or cancellation; while it is set, hover
    /// tracking is suspended.
    /// </summary>
    private bool                    _isButtonDown       = false;
    private bool                    _isMouseOver        = false;
    private int                     _lastFingerID       = 0;

    public BaseSettings             baseSettings = new BaseSettings();
    public event System.Action      OnButtonClicked;
    
    /// <summary>
    /// Each camera or alignment setter below calls UpdateAlignment only when the value really
    /// changes, so the object moves right away instead of waiting for LateUpdate.
    /// </summary>
    public Camera SpriteCamera
    {
        get { return baseSettings.spriteCamera; }
        set
        {
            if (baseSettings.spriteCamera != value)
            {
                baseSettings.spriteCamera = value;
                UpdateAlignment();
            }
        }
    }

    public XAlign CameraXAlign
    {
        get { return baseSettings.cameraXAlign; }
        set
        {
            if (baseSettings.cameraXAlign != value)
            {
                baseSettings.cameraXAlign = value;
                UpdateAlignment();
            }
        }
    }

    public YAlign CameraYAlign
    {
        get { return baseSettings.cameraYAlign; }
        set
        {
            if (baseSettings.cameraYAlign != value)
            {
                baseSettings.cameraYAlign = value;
                UpdateAlignment();
            }
        }
    }

    public Vector3 CameraAlignOffset
    {
        get { return baseSettings.cameraAlignmentOffset; }
        set
        {
            if (baseSettings.cameraAlignmentOffset != value)
            {
                baseSettings.cameraAlignmentOffset = value;
                UpdateAlignment();
            }
        }
    }

    public ButtonType TypeOfButton
    {
        get { return baseSettings.typeOfButton; }
        set
        {
            if (baseSettings.typeOfButton != value)
                baseSettings.typeOfButton = value;
        }
    }

    public LookAt LookAtCamera
    {
        get { return baseSettings.cameraLookAt; }
        set
        {
            if (baseSettings.cameraLookAt != value)
                baseSettings.cameraLookAt = value;
        }
    }

	/// <summary>
	/// Does nothing without a camera or when neither axis is aligned. Screen coordinates start at
	/// the bottom-left, so Left and Bottom fall through to 0.
	/// </summary>
	protected void UpdateAlignment()
	{
		if (SpriteCamera == null || (CameraXAlign == XAlign.No && CameraYAlign == YAlign.No))
			return;
		
		float screenX = 0.0f;
		switch (CameraXAlign) 
		{
            // Integer division: on an 801-pixel-wide screen, Center is pixel 400.
            case XAlign.Center:             screenX = Screen.width/2;                     break;
            case XAlign.Right:              screenX = Screen.width;                       break;
		}
		
		float screenY = 0.0f;
		switch (CameraYAlign) 
		{
            case YAlign.Middle:             screenY = Screen.height/2;                    break;
            case YAlign.Top:                screenY = Screen.height;                      break;
		}
		
		// The screen point is projected at the sprite's current depth, so it keeps its distance
		// from the camera. For example, on an 800×480 screen with Center and Top, the point (400,
		// 480, depth) maps to the top middle of the view.
		Vector3 screenPos = SpriteCamera.ScreenToWorldPoint(new Vector3(screenX, screenY, DistanceToSpriteCamera()));
		// An axis set to No keeps the object's present coordinate instead of the projected one.
		if (CameraXAlign == XAlign.No) screenPos = new Vector3(transform.position.x, screenPos.y, screenPos.z);
		if (CameraYAlign == YAlign.No) screenPos = new Vector3(screenPos.x, transform.position.y, screenPos.z);
		// The offset is added in world units after projection, so it does not scale with screen
		// size.
		transform.position = screenPos + CameraAlignOffset;
    }


    /// <summary>
    /// Returns depth along the camera's forward axis, or 0 with no camera.
    /// </summary>
    public float DistanceToSpriteCamera()
    {
		if (SpriteCamera == null)
			return 0.0f;
		
		Vector3 cameraNormal = SpriteCamera.transform.rotation * Vector3.forward;
		Plane cameraPlane = new Plane(cameraNormal, SpriteCamera.transform.position);
		
		float distance = 0.0f;
		// The ray starts at the sprite and points along the camera's forward vector, so for a
		// sprite in front of the camera the plane lies behind the ray's origin, and Unity reports
		// a negative distance. Example: camera at z = -10 facing +z and sprite at z = 0 give -10,
		// returned as 10.
		cameraPlane.Raycast(new Ray(transform.position, cameraNormal), out distance);
		return -distance;
    }
    
	/// <summary>
	/// Init runs first so a subclass can set up materials before the mesh is built. When no mesh is
	/// held, a new one becomes the filter's shared mesh and is then filled by UpdateMesh.
	/// </summary>
	void Awake()
    {
		Init();
		
		if (_mesh == null || Application.isEditor)
		{
            if (_mesh == null)
            {
                _mesh = new Mesh();
                GetComponent<MeshFilter>().sharedMesh = _mesh;
            }
			UpdateMesh();
		}
    }

	protected virtual void Init() { }
	protected virtual void UpdateMesh() { }

	/// <summary>
	/// Runs after every Update, so alignment uses the camera position that frame's scripts left
	/// behind.
	/// </summary>
	void LateUpdate()
    {
        if (SpriteCamera != null)
        {
            if (_prevScreenSize.x != Screen.width || _prevScreenSize.y != Screen.height || _cameraOldPosition != SpriteCamera.transform.position)
            {
                UpdateAlignment();
                _prevScreenSize = new Vector2(Screen.width, Screen.height);
                _cameraOldPosition = SpriteCamera.transform.position;
            }

            if (LookAtCamera != LookAt.None)
            {
                switch (LookAtCamera)
                {
                    // Full copies the camera's rotation so the sprite lies parallel to the view
                    // plane; Yaxis copies only the yaw so it stays upright while turning to the
                    // camera.
                    case LookAt.Full: transform.rotation = SpriteCamera.transform.rotation; break;
                    case LookAt.Yaxis: transform.rotation = Quaternion.Euler(0.0f, SpriteCamera.transform.rotation.eulerAngles.y, 0.0f); break;
                }
            }
        }
    }

    /// <summary>
    /// Subclasses must call this once per frame. Hover is handled first, then press handling
    /// depends on TypeOfButton, and DownRepeat fires afterwards.
    /// </summary>
    protected virtual void UpdateButton()
    {
        if (SpriteCamera != null && TypeOfButton != ButtonType.None)
        {
            // Hover changes are checked only while not pressed and only when the pointer has moved
            // since the last check.
            if (!_isButtonDown && Input.mousePosition != _lastOverPosition)
            {
                if (!_isMouseOver && IsMouseOverButton())
                {
                    SignalButtonOver();
                    _isMouseOver = true;
                }
                else if (_isMouseOver && !IsMouseOverButton())
                {
                    SignalButtonOut();
                    _isMouseOver = false;
                }

                _lastOverPosition = Input.mousePosition;
            }

            switch (TypeOfButton)
            {
                // Tap: a press over the button shows the down state; releasing while still close
                // to the press point and over the button counts as a click.
                case ButtonType.Tap:
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (IsMouseOverButton())
                        {
                            _lastFingerPosition = Input.mousePosition;
                            SignalButtonDown();
                            _isButtonDown = true;
                        }
                    }
                    else if (_isButtonDown)
                    {
                        // A drag beyond a tenth of the screen width, 80 pixels on an 800-wide
                        // screen, or leaving the button, cancels the press without a click.
                        if (Vector3.Distance(_lastFingerPosition, Input.mousePosition) > Screen.width * 0.1f || !IsMouseOverButton())
                        {
                            SignalButtonOut();
                            _isButtonDown = false;
                        }
                        else if (Input.GetMouseButtonUp(0))
                        {
                            SignalOnButton();
                            ResetButton();
                        }
                        else
                        {
                            // While held, the down state is re-sent every frame.
                            SignalButtonDown();
                        }
                    }
                    break;

                // Down clicks at the moment of the press; DownRepeat only marks the button as held
                // and clicks in the block after the switch.
                case ButtonType.Down:
                case ButtonType.DownRepeat:
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (IsMouseOverButton())
                        {
                            if (TypeOfButton == ButtonType.Down)
                                SignalOnButton();
                            _isButtonDown = true;
                        }
                    }
                    else if (_isButtonDown && Input.GetMouseButtonUp(0))
                    {
                        ResetButton();
                    }
                    break;

                // Up: the click fires on release whether or not the pointer is still over the
                // button, as long as the press started on it.
                case ButtonType.Up:
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (IsMouseOverButton())
                        {
                            SignalButtonDown();
                            _isButtonDown = true;
                        }
                    }
                    else if (Input.GetMouseButtonUp(0) && _isButtonDown)
                    {
                        SignalOnButton();
                        ResetButton();
                    }
                    break;
            }

            // Fires every frame the button is held, including the frame of the press itself.
            if (_isButtonDown && TypeOfButton == ButtonType.DownRepeat)
            {
                SignalOnButton();
            }
        }
    }

    /// <summary>
    /// GetComponentsInChildren includes this object, so it and every child sprite get the call.
    /// Invoke calls the method by name, which reaches the protected overrides.
    /// </summary>
    private void SignalButtonOut()
    {
        fgSpriteBase[] sprites = GetComponentsInChildren<fgSpriteBase>();
        for (int i = 0; i < sprites.Length; ++i)
            sprites[i].Invoke("OnButtonOut", 0.0f);
    }

    private void SignalButtonOver()
    {
        fgSpriteBase[] sprites = GetComponentsInChildren<fgSpriteBase>();
        for (int i = 0; i < sprites.Length; ++i)
            sprites[i].Invoke("OnButtonOver", 0.0f);
    }

    private void SignalButtonDown()
    {
        fgSpriteBase[] sprites = GetComponentsInChildren<fgSpriteBase>();
        for (int i = 0; i < sprites.Length; ++i)
            sprites[i].Invoke("OnButtonDown", 0.0f);
    }

    protected virtual void OnButtonOut() { }
    protected virtual void OnButtonOver() { }
    protected virtual void OnButtonDown() { }

    public bool IsMouseOverButton()
    {
        return IsScreenPositionOverButton(Input.mousePosition);
    }

    public bool IsTouchOverButton(Touch pTouch)
    {
        return IsScreenPositionOverButton(pTouch.position);
    }

    /// <summary>
    /// False with no camera or with ButtonType.None. Colliders on this object and its children all
    /// count as the button.
    /// </summary>
    public bool IsScreenPositionOverButton(Vector2 pScreenPosition)
    {
        if (SpriteCamera != null && TypeOfButton != ButtonType.None)
        {
            Collider[] colliders = GetComponentsInChildren<Collider>();
            if (colliders.Length == 0)
            {
                Debug.LogError("Warning, button (" + gameObject.name + ") has no collider and will not work");
            }
            else
            {
                // Only the nearest hit is checked, so a collider from another object in front of
                // the button blocks it.
                if (Physics.Raycast(SpriteCamera.ScreenPointToRay(pScreenPosition), out _raycastHit, float.PositiveInfinity))
                {
                    for (int i = 0; i < colliders.Length; ++i)
                        if (_raycastHit.collider == colliders[i])
                            return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Ends a press. If the pointer is still over the button, the hover state is shown and
    /// _isMouseOver stays set; otherwise the normal state is restored and the flag is cleared.
    /// </summary>
    private void ResetButton()
    {
        if (IsMouseOverButton())
        {
            SignalButtonOver();
        }
        else
        {
            SignalButtonOut();
            _isMouseOver = false;
        }
        _isButtonDown = false;
    }

    /// <summary>
    /// Shows the down state first, then raises OnButtonClicked if anything is subscribed.
    /// </summary>
    private void SignalOnButton()
    {
        SignalButtonDown();
        if (OnButtonClicked != null)
            OnButtonClicked();
    }

    /// <summary>
    /// Removes any existing collider, whatever its type, before adding a box.
    /// </summary>
    protected void CreateCollider()
    {
        if (collider != null)
            DestroyImmediate(collider);

        BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(boxCollider.size.x, boxCollider.size.y, boxCollider.size.z + 0.1f);   // making sure z is not 0, or it won't register
    }

	/// <summary>
	/// With an orthographic camera, orthographicSize is half the view height in world units.
	/// Dividing it by half the screen height gives world units per pixel, and dividing that by
	/// SizeMod gives the size. Example: size 2.4 and height 480 give 2.4 / 240 / 0.01 = 1.
	/// </summary>
	public void MakePixelPerfect(int pScreenHeight, Camera pCamera)
	{
		if (pCamera == null)
			return;
		
		if (pCamera.isOrthoGraphic)
		{
			float newSize = pCamera.orthographicSize;
			// pScreenHeight / 2 is integer division, so a height below 2 divides by zero and gives
			// an infinite size.
			newSize /= (pScreenHeight / 2);
			newSize /= SizeMod;
			
			SetPixelPerfectSize(newSize);
		}
		else
		{
			// For perspective, tan(fov/2) × distance is half the visible height at the sprite's
			// depth; the distance is measured to SpriteCamera, not pCamera. Example: fov 60 and
			// distance 10 give about 5.77, then 5.77 / 240 / 0.01 ≈ 2.4.
			float newSize = Mathf.Abs(Mathf.Tan(pCamera.fov * 0.5f * Mathf.Deg2Rad) * DistanceToSpriteCamera());
			newSize /= (pScreenHeight / 2);
			newSize /= SizeMod;
			
			SetPixelPerfectSize(newSize);
		}
	}

	protected virtual void SetPixelPerfectSize(float pSize) {}
}
