/*
 * Draws a full-screen loading overlay, but only while Application.isLoadingLevel is true: a
 * generated white texture tinted with bgColor fills the screen, and bgTexture is centred on top,
 * scaled by Screen.height / desiredScreenHeight when that field is positive.
 */
using UnityEngine;

[AddComponentMenu("ElbeNix/Loading Screen")]
/// <summary>
/// An easy to use GUI-based loading screen
/// </summary>
public class fgLoadingScreen : MonoBehaviour 
{	
	public Texture2D bgTexture;
	public Color bgColor = Color.black;
	public int desiredScreenHeight = 0;	// if 0 it disables pixel perfect mode
	
	private Texture2D _emptyTexture;
	
	void Awake()
	{
		// The object survives scene changes, so it is still there to draw during the load.
		Object.DontDestroyOnLoad(this.gameObject);
	}
	
	void OnGUI()
	{
		if (!Application.isLoadingLevel)
			return;
		
		int mTmpDepth = GUI.depth;
		// A lower depth draws above other OnGUI calls; the old depth is put back at the end.
		GUI.depth = -100;

		// Draw background color
		Color mTmpColor = GUI.color;
		GUI.color = bgColor;
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),GetEmptyTexture(),ScaleMode.StretchToFill);
		GUI.color = mTmpColor;
		
		// Draw image in center
		if (bgTexture != null)
		{
			// Point filtering keeps crisp pixels at scale 1, and bilinear smooths the image when
			// it is stretched.
			if (GetScale() != 1)
			{
				bgTexture.filterMode = FilterMode.Bilinear;
			}
			else
			{
				bgTexture.filterMode = FilterMode.Point;
			}
			GUI.DrawTexture(new Rect(Screen.width/2 - bgTexture.width*GetScale()/2,Screen.height/2 - bgTexture.height*GetScale()/2,bgTexture.width*GetScale(),bgTexture.height*GetScale()),bgTexture);
		}
			
		GUI.depth = mTmpDepth;
	}
	
	private float GetScale()
	{
		if (desiredScreenHeight <= 0)
			return 1f;
		// For example, a 1080-pixel-high screen with desiredScreenHeight 540 gives scale 2, so a
		// 200×100 image draws at 400×200.
		return (float)Screen.height/desiredScreenHeight;
	}
	
	private Texture2D GetEmptyTexture()
	{
		if (_emptyTexture == null)
		{
			_emptyTexture = new Texture2D(32,32,TextureFormat.RGBA32,false);
			for (int x = 0; x < 32; x++)
				for (int y = 0; y < 32; y++)
					_emptyTexture.SetPixel(x,y,Color.white);
			
			_emptyTexture.Apply();
		}
		return _emptyTexture;
	}
}
