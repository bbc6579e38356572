/*
 * Renders text as a mesh of textured quads taken from a BMFont text descriptor. ParseBMText turns
 * the font file into Character entries, each holding a prebuilt quad of vertices, triangles and
 * UVs, keyed by the character's string. InternalMeshUpdate wraps the text into lines, offsets each
 * glyph quad by pen position, per-line alignment and a shared anchor, scales it by size, and
 * writes the result into the inherited _mesh. Property setters rebuild only when the value
 * changes, and button over and down callbacks rebuild with alternate colour pairs.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("ElbeNix/2D/TextMesh")]
[ExecuteInEditMode]
public class fgSpriteTextMesh : fgSpriteBase
{		
	/// <summary>
	/// Values are changed through the properties below so that each change triggers a rebuild.
	/// </summary>
	[HideInInspector]
	public TextSettings settings = new TextSettings();

	// Publics:
	public TextAsset BmFontTxt
	{
		get{return settings.bmFontTxt;}
		set
		{
			if (settings.bmFontTxt != value)
			{
				settings.bmFontTxt = value;
				// Parsing must come before UpdateMesh so the glyph table matches the new font.
				ParseBMText(settings.bmFontTxt);
				UpdateMesh();
			}
		}
	}

	public Material FontMaterial
	{
		get{return settings.fontMaterial;}
		set{settings.fontMaterial = value;}
	}

	public string Text
	{
		get{return settings.text;}
		set
		{
			if (settings.text != value)
			{
				settings.text = value;
				UpdateMesh();
			}
		}
	}

	public float Size
	{
		get{return settings.size;}
		set
		{
			if (settings.size != value)
			{
				settings.size = value;
				UpdateMesh();
			}
		}
	}
	
	public float MaxWidth
	{
		get{return settings.maxWidth;}
		set
		{
			if (settings.maxWidth != value)
			{
				settings.maxWidth = value;
				UpdateMesh();
			}
		}
	}
	
	public float LineSpacing
	{
		get{return settings.lineSpacing;}
		set
		{
			if (settings.lineSpacing != value)
			{
				settings.lineSpacing = value;
				UpdateMesh();
			}
		}
	}

	public TextMeshAnchor Anchor
	{
		get{return settings.anchor;}
		set
		{
			if (settings.anchor != value)
			{
				settings.anchor = value;
				UpdateMesh();
			}
		}
	}

	public TextMeshAlignment Alignment
	{
		get{return settings.alignment;}
		set
		{
			if (settings.alignment != value)
			{
				settings.alignment = value;
				UpdateMesh();
			}
		}
	}

	public Color[] Colors
	{
		get{return settings.colors;}
		set
		{
			// Only two-element arrays are accepted; any other length is ignored. Element 0 colours
			// the top edge of each glyph and element 1 the bottom edge.
			if (value.Length == 2)
			{
				if (settings.colors[0] != value[0] || settings.colors[1] != value[1])
				{
					settings.colors = value;
					UpdateMesh();
				}
			}
		}
	}

	public bool AutoCreateCollider
	{
		get{return settings.autoCreateCollider;}
		set
		{
			if (settings.autoCreateCollider != value)
			{
				settings.autoCreateCollider = value;
				UpdateMesh();
			}
		}
	}
	
	public Color[] ButtonOverColors
	{
		get{return settings.buttonOverColors;}
		set
		{
			// This does not rebuild; the pair is used only when OnButtonOver runs.
			if (value.Length == 2)
				settings.buttonOverColors = value;
		}
	}
	
	public Color[] ButtonDownColors
	{
		get{return settings.buttonDownColors;}
		set
		{
			if (value.Length == 2)
				settings.buttonDownColors = value;
		}
	}
	
	/// <summary>
	/// Set from the font's "common" line, and used both by Character.Setup and by line stacking.
	/// </summary>
	private float _lineHeight;
	private Vector2 _textureSize = Vector2.zero;
	/// <summary>
	/// Reused across rebuilds and cleared each time, so they hold only the current text.
	/// </summary>
	private List<Vector3> vertices = new List<Vector3>();
	private List<int> triangles = new List<int>();
	private List<Vector2> uvs = new List<Vector2>();
	private List<Color> colors = new List<Color>();
	
	protected override void Init()
	{
		renderer.material = FontMaterial;
		base.Init();
	}
	
	private void Update()
	{
		UpdateButton();
	}
	
	private float GetSize()
	{
		// The final scale is Size times the inherited SizeMod; every vertex and wrap width is
		// multiplied by it.
		return this.Size*SizeMod;
	}
	
	protected override void UpdateMesh()
	{
		InternalMeshUpdate(Colors);
	}
	
	private void InternalMeshUpdate(Color[] pColors)
	{
		// Unity does not serialize Dictionary fields, so after a reload the glyph table is null
		// and is rebuilt here from the font asset.
		if (settings.characters == null)
		{
			if (BmFontTxt != null)
			{
				ParseBMText(BmFontTxt);
			}
			else
			{
				// Can't update mesh if no font is supplied!
				return;
			}
		}
		
		renderer.material = FontMaterial;
		
		List<string> mLines = ParseForLines(Text);

		vertices.Clear();
		triangles.Clear();
		uvs.Clear();
		colors.Clear();
		
		// One anchor offset is used for every line, so the whole block moves as a unit.
		float mAnchor = GetTextAchor(mLines.Count);
		
		int mTriangleOffset = 0;
		float mXPos = 0;
		float mYPos = 0;
		float mAlignment = 0;
		int mLineCount = 0;
		for (int x = 0; x < mLines.Count; x++)
		{
			mYPos = -(mLineCount * (_lineHeight + LineSpacing));
			mAlignment = GetTextAlignment(GetWordWidth(mLines[x]));
			foreach (char c in mLines[x].ToCharArray())
			{
				// Characters missing from the font add no quad and no advance.
				if (!settings.characters.ContainsKey(c.ToString()))
					continue;
				
				Character mChar = settings.characters[c.ToString()];

				foreach(Vector3 v in mChar.vertices)
				{
					float mCharX = mXPos+v.x + mAlignment;
					float mCharY = v.y + mYPos + mAnchor;

					// Scaling comes last, so spacing, alignment and anchor offsets all grow with
					// the size.
					Vector3 mVert = new Vector3(mCharX,mCharY,0.0f) * GetSize();
					
					vertices.Add(mVert);
				}
				
				foreach (int t in mChar.triangles)
				{
					// Glyph triangle indices run from 0 to 3, so they are shifted by the vertices
					// already emitted; the third glyph gets offset 8, turning index 2 into 10.
					triangles.Add(t + mTriangleOffset);
				}
				
				foreach (Vector2 u in mChar.uvs)
				{
					uvs.Add(u);
				}

				// The four colours follow Setup's vertex order (top-left, bottom-left,
				// bottom-right, top-right), which gives a vertical gradient from pColors[0] to
				// pColors[1].
				colors.Add(pColors[0]);
				colors.Add(pColors[1]);
				colors.Add(pColors[1]);
				colors.Add(pColors[0]);
				
				mXPos = mXPos + mChar.xadvance;
				mTriangleOffset = vertices.Count;
			}
			mLineCount++;
			mXPos = 0;
		}
			
		// Clearing first stops the new triangle list from being checked against the old vertex
		// count.
		_mesh.Clear();
		_mesh.vertices = vertices.ToArray();
		_mesh.triangles = triangles.ToArray();
		_mesh.uv = uvs.ToArray();
		_mesh.colors = colors.ToArray();
		
		if (AutoCreateCollider)
			CreateCollider();
	}

	/// <summary>
	/// Wraps greedily at spaces, comparing the scaled width of each word plus its trailing space
	/// with MaxWidth; a MaxWidth of 0 keeps the text on one line. For example, with MaxWidth 10 and
	/// three words 4 units wide each, the first two fill 8, the third pushes the total to 12, so
	/// "w1 w2" is emitted and the third word starts a new line.
	/// </summary>
	private List<string> ParseForLines(string pText)
	{
		string[] mWords = pText.Split(new[]{' '});
		List<string> mLines = new List<string>();
		
		if (MaxWidth == 0)
		{
			mLines.Add(pText);
			return mLines;
		}
		
		float mWidth = 0;
		string mConcatWord = string.Empty;
		int mCount = 0;
		for (int x = 0; x < mWords.Length; x++)
		{
			mWidth += GetWordWidth(mWords[x]+" ")*GetSize();
			
			bool mAdded = false;
			
			// The first word of a line is always taken, even if it alone is wider than MaxWidth,
			// so one long word cannot stall the loop.
			if (mWidth <= MaxWidth || mCount == 0)
			{
				mConcatWord = mConcatWord + mWords[x] + " ";
				mCount++;
				mAdded = true;
			}

			if (mAdded && x < mWords.Length-1)
			{
				continue;
			}
			else
			{
				// The buffer holds at least one word here because a line's first word is always
				// added; the Substring removes the trailing space.
				mLines.Add(mConcatWord.Substring(0,mConcatWord.Length-1));

				mWidth = 0;
				mCount = 0;
				mConcatWord = string.Empty;
				
				if (x == mWords.Length-1)
				{
					// Add last word
					if (!mAdded)
						mLines.Add(mWords[x]);
					break;
				}
				
				// Begin the next line with the word that did not fit
				x--;
			}
		}
		return mLines;
	}
	
	private float GetWordWidth(string pWord)
	{
		// The sum of xadvance values in unscaled font units; unknown characters add 0, and the
		// result is 0 while no font is parsed.
		float mWidth = 0;
		if (settings.characters != null)
		{
			foreach (char c in pWord.ToCharArray())
			{
				if (settings.characters.ContainsKey(c.ToString()))
				{
					Character mChar = settings.characters[c.ToString()];
					mWidth += mChar.xadvance;
				}
			}
		}
		return mWidth;
	}
	
	/// <summary>
	/// With line height 10 and spacing 2, three lines give a step of 12 and a height of 24: Top
	/// returns -12, Middle returns 6 and Bottom returns 24. A single line drops the spacing, so Top
	/// gives -10, Middle -5 and Bottom 0.
	/// </summary>
	private float GetTextAchor(float pNumLines)
	{
		// Adjust num lines so that linespacing is not applied to top line
		pNumLines = pNumLines - 1;
		
		float mLineSpacing = LineSpacing;
		if (pNumLines == 0)
			mLineSpacing = 0;
		
		float mLineHeight = _lineHeight + mLineSpacing;
		float mHeight = mLineHeight*pNumLines;
		switch(Anchor)
		{
		case TextMeshAnchor.Top:
			return Mathf.Min(-(mHeight-mLineHeight), -mLineHeight);
		case TextMeshAnchor.Middle:
			return (mHeight/2f)-(mLineHeight/2);
		case TextMeshAnchor.Bottom:
			return mHeight;
		default:
			return 0;
		}
	}
	
	private float GetTextAlignment(float pTextWidth)
	{
		// Shifts the line left by its full width for Right and by half for Center, so x 0 marks
		// its right end or its middle.
		switch(Alignment)
		{
		case TextMeshAlignment.Left:
			return 0;
		case TextMeshAlignment.Center:
			return -pTextWidth/2f;
		case TextMeshAlignment.Right:
			return -pTextWidth;
		default:
			return 0;
		}	
	}
	
	private void ParseBMText(TextAsset pTxt)
	{
		if (pTxt == null)
		{
			return;
		}
		
		// Fresh tables are built on every parse, so glyphs from a previous font are dropped.
		settings.characters = new Dictionary<string, Character>();
		settings.kerning = new Dictionary<string, Dictionary<string, Kerning>>();
		string[] lines = pTxt.text.Split(new[] {"\n"[0]});
		
        foreach(string line in lines)
        {
            // Each line is split on spaces into "key=value" tokens, and the first token names the
            // record type.
            string[] data = line.Split(new[] {' '});
            // The "common" line must come before any "char" line, because Setup uses the texture
            // size and line height read here.
            if(data[0] == "common")
            {
                _lineHeight = FindValue(data,"lineHeight");
                int tw = FindValue(data,"scaleW");
                int th = FindValue(data,"scaleH");
                _textureSize = new Vector2(tw,th);        
            }
            else if(data[0] == "char")
            {
                Character mChar = new Character();
                mChar.id = FindValue(data,"id");
                mChar.x = FindValue(data,"x");
                mChar.y = FindValue(data,"y");
                mChar.width = FindValue(data,"width");
                mChar.height = FindValue(data,"height");
                mChar.xoffset = FindValue(data,"xoffset");
                mChar.yoffset = FindValue(data,"yoffset");
                mChar.xadvance = FindValue(data,"xadvance");
                mChar.Setup(_textureSize, _lineHeight);
                // Keys are built from the UTF-32 code so that a lookup by c.ToString() matches; a
                // repeated id makes Add throw.
                settings.characters.Add(System.Char.ConvertFromUtf32(mChar.id),mChar);
            }
            else if(data[0] == "kerning")
            {
                Kerning mKr = new Kerning();
                mKr.first = FindValue(data,"first");
                mKr.second = FindValue(data,"second");
                mKr.amount = FindValue(data,"amount");
                
                string c1 = System.Char.ConvertFromUtf32(mKr.first);
                string c2 = System.Char.ConvertFromUtf32(mKr.second);
                
                if (!settings.kerning.ContainsKey(c1))
                    settings.kerning.Add(c1, new Dictionary<string, Kerning>());
                
                // A second record for the same character pair makes this Add throw.
                settings.kerning[c1].Add(c2, mKr);
            }
        }
    }
	
	private int FindValue(string[] pData, string key)
	{
        // Returns the value of the first token whose text before '=' equals the key, so
        // "xadvance=12" gives 12, and a missing key gives 0. A value that is not an integer makes
        // int.Parse throw.
        foreach(string d in pData)
        {
            string[] s = d.Split(new[] {'='});
            if(s[0]==key)
            {
                return int.Parse(s[1]);
            }
        }
        return 0;
    }
    
	protected override void OnButtonOut ()
	{
		// The stored Colors never change during hover or press, so this restores the normal look.
		InternalMeshUpdate(Colors);
	}

	protected override void OnButtonOver ()
	{
		InternalMeshUpdate(ButtonOverColors);
	}
	
	protected override void OnButtonDown ()
	{
		InternalMeshUpdate(ButtonDownColors);
	}
	
	protected override void SetPixelPerfectSize (float pSize)
	{
		// Going through the property means a rebuild happens only when the size actually changes.
		Size = pSize;
	}
	
	// Enums:
	public enum TextMeshAnchor
	{
		Top,
		Middle,
		Bottom
	}
	
	public enum TextMeshAlignment
	{
		Left,
		Right,
		Center
	}
	
	// Classes:
	[System.Serializable]
	public class TextSettings
	{
		public string text = string.Empty;
		public TextAsset bmFontTxt;
		public Material fontMaterial;
		
		public float size = 1f;
		public float maxWidth;
		public float lineSpacing;

		/// <summary>
		/// The default Bottom anchor places the block above its origin rather than below it.
		/// </summary>
		public TextMeshAnchor anchor = TextMeshAnchor.Bottom;
		public TextMeshAlignment alignment;
		public Color[] colors = new Color[]{Color.white, Color.white};
		
		public bool autoCreateCollider;
		public Color[] buttonOverColors = new Color[]{Color.white, Color.white};
		public Color[] buttonDownColors = new Color[]{Color.white, Color.white};
		
		// Data:
		public Dictionary<string,Character> characters;
		public Dictionary<string, Dictionary<string, Kerning>> kerning;
	}
	
	/// <summary>
	/// Holds one glyph's font metrics and its quad, built once by Setup in unscaled font pixels.
	/// </summary>
	public class Character
	{
		public int id;
		public int x;
		public int y;
		public int width;
		public int height;
		public int xoffset;
		public int yoffset;
		public int xadvance;
		
		public List<Vector3> vertices = new List<Vector3>();
		public List<int> triangles = new List<int>();
		public List<Vector2> uvs = new List<Vector2>();
		
		public void Setup(Vector2 pTextureSize, float pLineHeight)
		{
			
			// BMFont y runs downward, so y values are negated and then raised by the line height.
			// With yoffset 2, height 8 and line height 12, the top edge lands at 10 and the bottom
			// at 2.
			float x1 = xoffset;
			float x2 = width + xoffset;

			float y1 = -yoffset;
			float y2 = -(yoffset+height);
			float yoff = pLineHeight;
			
			vertices.Add(new Vector3(x1, y1+yoff));
			vertices.Add(new Vector3(x1, y2+yoff));
			vertices.Add(new Vector3(x2, y2+yoff));
			vertices.Add(new Vector3(x2, y1+yoff));
			
			// Two triangles, (2,1,0) and (3,2,0), cover the quad with the same winding.
			triangles.Add(2);
			triangles.Add(1);
			triangles.Add(0);
			
			triangles.Add(3);
			triangles.Add(2);
			triangles.Add(0);
			
			// V is flipped because texture coordinates start at the bottom. With x 64, y 32, width
			// 16, height 16 on a 256×256 texture, the quad spans u 0.25 to 0.3125 and v 0.8125 to
			// 0.875.
			float u1 = x / pTextureSize.x;
			float v1 = 1 - y / pTextureSize.y;
			float u2 = width / pTextureSize.x;
			float v2 = height / pTextureSize.y;
			
			uvs.Add(new Vector2(u1,v1));
			uvs.Add(new Vector2(u1,v1-v2));
			uvs.Add(new Vector2(u1+u2,v1-v2));
			uvs.Add(new Vector2(u1+u2,v1));
		}
	}
	
	public class Kerning
	{
	    public int first;
	    public int second;
	    public int amount;
	}
}
