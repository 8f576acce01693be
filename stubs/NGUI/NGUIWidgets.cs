// Stand-in for NGUI: widgets (UIRect, UIWidget, UISprite, UITexture, UILabel), UIPanel, UIRoot, UIAnchor, UIAtlas.
// Nothing is drawn: each widget keeps what is set on it so that it can be read back.
using System.Collections.Generic;
using UnityEngine;

// Not abstract here, so that a placeholder object asked for a UIRect can hold one.
public class UIRect : MonoBehaviour
{
	float mAlpha = 1f;

	public virtual float alpha { get { return mAlpha; } set { mAlpha = value; } }
	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = value < 2 ? 2 : value; } }
	public virtual int height { get { return mHeight; } set { mHeight = value < 2 ? 2 : value; } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

	// Where the pivot sits inside the rectangle: (0,0) bottom left, (1,1) top right.
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	public void SetDimensions(int w, int h) { width = w; height = h; }
	/// <summary>
	/// Does nothing here; in NGUI it rounds the widget to whole pixels, and sprites and labels also
	/// size themselves to their content.
	/// </summary>
	public virtual void MakePixelPerfect() { }
	/// <summary>
	/// Empty here, where nothing is drawn; in NGUI it flags the widget so its panel rebuilds the
	/// geometry.
	/// </summary>
	public virtual void MarkAsChanged() { }

	public Bounds CalculateBounds()
	{
		Vector2 po = pivotOffset;
		Vector3 center = new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, 0f);
		return new Bounds(center, new Vector3(mWidth, mHeight, 0f));
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

	public Type type = Type.Simple;
	public FillDirection fillDirection = FillDirection.Radial360;
	public bool invert;
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	// A sprite of a blank placeholder holds the atlas its prefab would give it: a blank one.
	public UIAtlas atlas { get { if (mAtlas == null) mAtlas = UIAtlas.Blank(); return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public bool isValid { get { return GetAtlasSprite() != null; } }

	public UISpriteData GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }
}

public class UITexture : UIBasicSprite
{
	Texture mTexture;
	Material mMat;
	Shader mShader;

	// A texture of a prefab's part shows the texture its prefab gives it: a blank one named as the part.
	public Texture mainTexture { get { if (mTexture == null && gameObject.placeholder) mTexture = new Texture2D(2, 2) { name = gameObject.name }; return mTexture; } set { mTexture = value; } }
	public Material material { get { return mMat; } set { mMat = value; } }
	public Shader shader { get { return mShader; } set { mShader = value; } }
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	// The modified copy's font that replaces every label's font (set by the game's font manager).
	public static Font newTrueTypeFont;

	string mText = "";
	public Font trueTypeFont;
	public int fontSize = 16;
	public bool supportEncoding = true;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public int maxLineCount = 0;

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIPanel : UIRect
{
	public static List<UIPanel> list = new List<UIPanel>();

	float mAlpha = 1f;
	int mDepth;
	UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	Vector4 mClipRange = Vector4.zero;
	Vector2 mClipOffset = Vector2.zero;
	Vector2 mClipSoftness = new Vector2(4f, 4f);

	public bool widgetsAreStatic;
	public bool cullWhileDragging = true;
	public int sortingOrder;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }
	public Vector4 finalClipRegion
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
	}
	/// <summary>
	/// Built anew on each read from every UIWidget below the panel, nested panels' widgets
	/// included, unlike NGUI, whose list holds only the widgets this panel draws.
	/// </summary>
	public List<UIWidget> widgets { get { return new List<UIWidget>(GetComponentsInChildren<UIWidget>(true)); } }

	/// <summary>
	/// Empty here; NGUI's Refresh rebuilds the panel's draw calls.
	/// </summary>
	public void Refresh() { }

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }
}

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, SoftClip = 3, ConstrainButDontClip = 4 }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public static List<UIRoot> list = new List<UIRoot>();
	public Scaling scalingStyle = Scaling.FixedSize;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		// FixedSizeOnMobiles gives manualHeight on every platform here; NGUI keeps the fixed size
		// only on mobile builds and scales pixel-perfect elsewhere.
		get { return scalingStyle == Scaling.PixelPerfect ? Mathf.Clamp(Screen.height, minimumHeight, maximumHeight) : manualHeight; }
	}

	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }
}

// Holds its settings; there is no screen layout to anchor to.
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;
}

public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;
}

public class UIAtlas : MonoBehaviour
{
	List<UISpriteData> mSprites = new List<UISpriteData>();
	Material mMat;

	// An atlas from a blank placeholder gets a material with a blank texture, as its prefab would hold.
	public Material spriteMaterial
	{
		get
		{
			if (mMat == null)
			{
				mMat = new Material(Shader.Find("Unlit/Transparent Colored"));
				mMat.mainTexture = new Texture2D(2, 2) { name = name };
			}
			return mMat;
		}
		set { mMat = value; }
	}
	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }
	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

	bool mBlank;

	// A blank atlas lists eight blank sprites, then each sprite the code names (made on first lookup).
	internal static UIAtlas Blank()
	{
		UIAtlas a = new GameObject("BlankAtlas").AddComponent<UIAtlas>();
		a.mBlank = true;
		for (int i = 0; i < 8; i++) a.mSprites.Add(new UISpriteData { name = "blank" + i });
		return a;
	}

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in mSprites) if (s.name == name) return s;
		if (mBlank) { UISpriteData d = new UISpriteData { name = name }; mSprites.Add(d); return d; }
		return null;
	}

	public List<string> GetListOfSprites()
	{
		List<string> names = new List<string>();
		foreach (UISpriteData s in mSprites) names.Add(s.name);
		return names;
	}
}
