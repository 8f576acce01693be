/*
 * Draws IMGUI text and bundle-loaded textures of three kinds: bordered frames, tagged regions of
 * an image, and animated textures. A caller keeps an aCompoundTexture, sets its name, tag and
 * colour, and calls doDraw on each GUI event. The name is parsed into an aCompoundTextureName, and
 * drawCompound sends it by type to doDrawFrame, doDrawImage or doDrawTexanim. Each of these keeps
 * one loader per name in a static dictionary shared by every caller. The loader is created on
 * first sight and polled through IsReady until its asset bundle is fetched and cached. Drawing
 * happens only on Repaint events, and frames and animated textures that are still loading show a
 * shared waiting animation at the centre of the target rect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UjAb;

namespace EldaTor
{

	public static class GuiDrawHelper
	{
	    private enum eCompoundTexture
	    {
	        IMAGE,
	        FRAME,
	        TEXANIM,
	    }

	    /// <summary>
	    /// Loader caches keyed by descriptor id, which is the unparsed image name. Entries are
	    /// never removed. Tags are stored inside each loader, and colour is picked per draw, so
	    /// callers using the same name with different tags or colours share one loader.
	    /// </summary>
	    private static Dictionary<string, aFrameStuff> _dfData = new Dictionary<string, aFrameStuff>();
	    private static Dictionary<string, aImageStuff> _diData = new Dictionary<string, aImageStuff>();
	    private static Dictionary<string, aTexanimStuff> _dtData = new Dictionary<string, aTexanimStuff>();

	    /// <summary>
	    /// Mutable text settings that build one GUIStyle lazily. The setters for size, fixed size,
	    /// style, colour and alignment mark it dirty, and the style getter rebuilds it on the next
	    /// read.
	    /// </summary>
	    public class aTextStyle
	    {
	        private int _fontSize;
	        private Vector2 _fixSize;
	        private FontStyle _fontStyle;
	        private Color _fontColor;
	        private TextAnchor _fontAlignment;
	        private GUIStyle _textStyle;
	        private bool _dirty;
	        private Font _font;

	        public aTextStyle ()
	        {
	            _fontSize = 16;
	            _fontStyle = FontStyle.Normal;
	            _fontColor = Color.white;
	            _fontAlignment = TextAnchor.MiddleCenter;
	            _textStyle = new GUIStyle();
	            _dirty = true;
	        }

	        /// <summary>
	        /// Rebuilds only after a setter marked the style dirty, so repeated reads in a frame
	        /// reuse one object. Any non-zero fixed width or height turns word wrap on, and wrap
	        /// replaces the chosen font with gDefines.activeFont. The same GUIStyle is reused and
	        /// wordWrap is never set back to false, so wrap stays on even if both fixed sizes later
	        /// return to zero.
	        /// </summary>
	        public GUIStyle style{
	            get {
	                if (_dirty)
	                {
						_textStyle.font = this.font;
	                    _textStyle.fontSize = this.fontSize;
	                    _textStyle.fontStyle = this.fontStyle;
	                    _textStyle.normal.textColor = this.fontColor;
	                    _textStyle.alignment = this.fontAlignment;
	                    _textStyle.fixedWidth = this.fontFixSize.x;
	                    _textStyle.fixedHeight = this.fontFixSize.y;

	                    if (_textStyle.fixedWidth != 0)
	                        _textStyle.wordWrap = true;
	                    if (_textStyle.fixedHeight != 0)
	                        _textStyle.wordWrap = true;

	                    if (_textStyle.wordWrap)
	                    {
	                        _textStyle.font = gDefines.activeFont;
	                    }

	                    _dirty = false;
	                }

	                return _textStyle;
	            }
	        }

			/// <summary>
			/// Setting the font does not mark the style dirty. The new font reaches the GUIStyle
			/// only at the next rebuild, which is either the first style read or a read after
			/// another setter ran.
			/// </summary>
			public Font font {
				get {
					return _font;
				}
				set {
					_font = value;
				}
			}

	        public int fontSize {
	            get {
	                return _fontSize;
	            }
	            set {
	                _fontSize = value;
	                _dirty = true;
	            }
	        }

	        /// <summary>
	        /// x is the fixed width and y the fixed height. Zero in a component leaves that
	        /// dimension free and does not by itself enable wrap.
	        /// </summary>
	        public Vector2 fontFixSize {
	            get {
	                return _fixSize;
	            }
	            set {
	                _fixSize = value;
	                _dirty = true;
	            }
	        }

	        public FontStyle fontStyle {
	            get {
	                return _fontStyle;
	            }
	            set {
	                _fontStyle = value;
	                _dirty = true;
	            }
	        }

	        public Color fontColor {
	            get {
	                return _fontColor;
	            }
	            set {
	                _fontColor = value;
	                _dirty = true;
	            }
	        }

	        public TextAnchor fontAlignment {
	            get {
	                return _fontAlignment;
	            }
	            set {
	                _fontAlignment = value;
	                _dirty = true;
	            }
	        }
	    }

	    /// <summary>
	    /// Caller-side handle that caches its parsed descriptor. _good tells whether
	    /// _compoundTextureName matches the current name, tag and colour. A default value has _good
	    /// false, so the first doDraw always parses.
	    /// </summary>
	    public struct aCompoundTexture
	    {
	        private bool _good;
	        private aCompoundTextureName _compoundTextureName;
	        private string _imgName;
	        private string _tag;
	        private Color _color;

	        public  string imgName {
	            get {
	                return _imgName;
	            }
	            set {
	                // Assigning an equal name keeps the cached descriptor. The colour and tag
	                // setters always invalidate it, even when the value is unchanged.
	                if (_imgName == value)
	                {
	                    return;
	                }
	                _imgName = value;
	                _good = false;
	            }
	        }

	        public Color color {
	            get {
	                return _color;
	            }
	            set {
	                _color = value;
	                _good = false;
	            }
	        }
	                
	        public string tag {
	            get {
	                return _tag;
	            }
	            set {
	                _tag = value;
	                _good = false;
	            }
	        }

	        /// <summary>
	        /// Re-parses only when something changed since the last draw. A null or empty name
	        /// gives an empty picName, and then nothing is drawn.
	        /// </summary>
	        public void doDraw (Rect area)
	        {
	            if (!_good)
	            {
                    _compoundTextureName = doMakeCompoundTextureName(_imgName, _tag, _color);
	                _good = true;
	            }

	            if (_compoundTextureName.picName.Length > 0)
	                drawCompound(area, _compoundTextureName);
	        }
	    }

	    /// <summary>
	    /// Parsed image name shared with the loader built for it. good is false when there is no
	    /// picture name. A color of Color.clear means the image and texanim draws use the tag's own
	    /// colour. sort_key is the "ui/&lt;abID&gt;" group used for every AssetCacher lookup and
	    /// registration.
	    /// </summary>
	    private class aCompoundTextureName
	    {
	        public string id;
	        public bool good = true;
	        public eCompoundTexture cType;
	        public string picName = string.Empty;
	        public string abID = string.Empty;
	        public string tag = string.Empty;
	        private Color _color = Color.clear;
	        public string sort_key = string.Empty;

	        public Color color {
	            get {
	                return _color;
	            }
	            set {
	                _color = value;
	            }
	        }

	    }

	    /// <summary>
	    /// Draws only during Repaint, so calls in layout or input passes do nothing. Reading style
	    /// here also performs any pending rebuild.
	    /// </summary>
	    public static void TextOut(Rect area, string text, aTextStyle textStyle)
	    {
	        if (Event.current.type == EventType.Repaint)
	        {
	            GUI.Label(area, text, textStyle.style);
	        }
	    }

	    /// <summary>
	    /// Returns the edited string through text. It is not limited to Repaint, so the field also
	    /// handles input events.
	    /// </summary>
	    public static void TextField(Rect area, ref string text, aTextStyle textStyle)
	    {
	        text = GUI.TextField(area, text);
	    }

	    /// <summary>
	    /// Descriptors with no picture name return before any loader is created. A type value
	    /// outside the three known ones falls back to image drawing.
	    /// </summary>
	    private static void drawCompound (Rect rcScreen, aCompoundTextureName compoundTextureName)
	    {
	        if (!compoundTextureName.good)
	            return;
	        
	        if (compoundTextureName.cType == eCompoundTexture.FRAME)
	        {
	            doDrawFrame(rcScreen, compoundTextureName);
	        }
	        else if (compoundTextureName.cType == eCompoundTexture.IMAGE)
	        {
	            doDrawImage(rcScreen, compoundTextureName, compoundTextureName.tag);
	        }
	        else if (compoundTextureName.cType == eCompoundTexture.TEXANIM)
	        {
	            doDrawTexanim(rcScreen, compoundTextureName, compoundTextureName.tag);
	        }
	        else
	        {
	            doDrawImage(rcScreen, compoundTextureName, compoundTextureName.tag);
	        }
	    }

	    /// <summary>
	    /// Lazy loader base. The constructor starts the bundle fetch. Each IsReady read calls
	    /// doPrepare again until a subclass sets _ready, and after that it never prepares again.
	    /// </summary>
	    private abstract class aCtrlStuff
	    {
	        protected bool _ready = false;
	        protected aCompoundTextureName _compoundTextureName;
	        protected abFetcher _abFetcher;
	        protected bool _good = true;
	        protected string _textureName = string.Empty;
	        protected string _abPath = string.Empty;

	        /// <summary>
	        /// A descriptor with good false sets _good false, so doPrepare returns at once and
	        /// IsReady stays false. With no abID no fetcher is created, and the subclasses look
	        /// their assets up in the cache directly.
	        /// </summary>
	        public aCtrlStuff(aCompoundTextureName compoundTextureName)
	        {
	            _compoundTextureName = compoundTextureName;
	            if (!_compoundTextureName.good)
	            {
	                _good = false;	
	                return;
	            }

	            _textureName = _compoundTextureName.picName;
	            if (_compoundTextureName.abID.Length > 0)
	            {
	                _abPath = AssetbundlePath.guiPath + _compoundTextureName.abID;
	                _abFetcher = new abFetcher(_abPath, -1, false);
	            }
	        }

	        /// <summary>
	        /// Polling getter: every read before readiness runs doPrepare, so reading it once per
	        /// GUI event drives the loading.
	        /// </summary>
	        public virtual bool IsReady {
	            get {
	                if (!_ready)
	                {
	                    doPrepare();   
	                }
	                
	                return _ready;
	            }
	        }

	        public virtual Texture texture {
	            get;
	            set;
	        }

	        public virtual string textureName {
	            get {
	                return _textureName;
	            }
	        }


	        protected abstract void doPrepare();
	    }

		private class aFrameStuff : aCtrlStuff
		{
		    public Rect sourceRect;
		    public int leftBorder = 0;
		    public int rightBorder = 0;
		    public int topBorder = 0;
		    public int bottomBorder = 0;
		    public Color color;
		    public Material mat = null;

		    public aFrameStuff(aCompoundTextureName compoundTextureName):base(compoundTextureName)
		    {
		    }

			/// <summary>
			/// Waits until the bundle is both ready and usable. An unusable bundle keeps the frame
			/// unready, so the waiting animation stays. Once the bundle is registered, this loads
			/// the texture and a "&lt;name&gt;.frame" XML asset. It marks the frame ready even if
			/// either asset is missing. A missing texture is then logged once and never drawn, and
			/// a missing XML leaves zero borders and the default all-zero colour.
			/// </summary>
			protected	override void doPrepare()
			{
				if (!_good)
				    return;

				if (texture == null && _abFetcher != null)
				{
				    // 判断一下是否已经读完
				    if (_abFetcher.IsReady && _abFetcher.usable)
				    {
				        // OK Load ab file
				        AssetCacher.AddFetcherToCache(ref _abFetcher, _compoundTextureName.sort_key);
				    }
				    else
				    {
				        // not ready or not usable
				        return;
				    }
				}

				texture = AssetCacher.FindObject(_textureName, _compoundTextureName.sort_key) as Texture;
				if (texture == null)
				{
				    Debug.LogWarning(string.Format("aFrameStuff {0} is missing", _textureName));
				}

				string  frameName = _textureName + ".frame";

				TextAsset frameText = AssetCacher.FindObject(frameName, _compoundTextureName.sort_key) as TextAsset;
				if (frameText == null)
				{
				    Debug.LogWarning(string.Format("aFrameStuff {0} is missing", frameName));
				}
				else
				{
				    XMLData   xmlData = XMLDataMgr.Instance.GetXMLData(frameText);
				    // Blocks this GUI call until the XML data reports ready, so the borders below
				    // are read from parsed data.
				    while (!xmlData.IsReady()) {}

				    this.leftBorder = xmlData.readInt("root/leftBorder", 0);
				    this.rightBorder = xmlData.readInt("root/rightBorder", 0);
				    this.topBorder = xmlData.readInt("root/topBorder", 0);
				    this.bottomBorder = xmlData.readInt("root/bottomBorder", 0);
				    // root/color must hold exactly four floats, copied by index into r, g, b, a.
				    // Any other count logs a warning and uses the 0.5 grey.
				    List<float> _color = xmlData.readFloats("root/color");

				    if (_color.Count ==4)
				    {
				        for (int i = 0; i < 4; i++)
				        {
				            this.color[i] = _color[i];
				        }
				    }
				    else
				    {
				        Debug.LogWarning(string.Format("aFrameStuff color of {0} is NG!", frameName));
				        this.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
				    }
				}

				// Frames always sample the whole texture, stretched through their borders.
				sourceRect = new Rect(0, 0, 1, 1);
				_ready = true;
				}

				}
				/// <summary>
				/// Loader for an image whose tags name regions. Tags caches a source rect and
				/// colour per tag, filled by doDrawImage. imageXml is loaded at most once and
				/// shared by all tags.
				/// </summary>
				private class aImageStuff : aCtrlStuff
				{
				    public class aImageTag
				    {
					    public Rect sourceRect;
					    public int leftBorder = 0;
					    public int rightBorder = 0;
					    public int topBorder = 0;
					    public int bottomBorder = 0;
					    public Color color;
					    public Material mat = null;
				    }

				    public XMLData  imageXml;
				    public Dictionary<string, aImageTag> Tags = new Dictionary<string, aImageTag>();

				    public aImageStuff(aCompoundTextureName compoundTextureName)
				        : base(compoundTextureName)
				    {
				    }

			    public Color CompoundColor {
			        get {
			            return _compoundTextureName.color;
			        }
			        set {
			            _compoundTextureName.color = value;
			        }
			    }

			    /// <summary>
			    /// Skips the fetch wait once a texture is set. Unlike frames, a ready but unusable
			    /// bundle is not added to the cache yet still leads to ready. If the texture is
			    /// then missing from the cache, a warning is logged and the image is not drawn.
			    /// </summary>
			    protected override void doPrepare()
			    {
			        if (!_good)
			            return;

			        if (texture == null && _abFetcher != null)
			        {
			            // 判断一下是否已经读完
			            if (_abFetcher.IsReady)
			            {
			                if (_abFetcher.usable)
			                {
													// OK Load ab file
			                    AssetCacher.AddFetcherToCache(ref _abFetcher, _compoundTextureName.sort_key);
			                }
			            }
			            else
			            {
			                // not ready
			                return;
			            }
			        }

			        texture = AssetCacher.FindObject(_textureName, _compoundTextureName.sort_key) as Texture;
			        if (texture == null)
			        {
			            Debug.LogWarning(string.Format ("aImageStuff: {0}, sort={1} in {2} is missing", _textureName, _compoundTextureName.sort_key, _abPath));
			        }

			        _ready = true;
			    }
				}

				/// <summary>
				/// Loader for an animated texture. Its texture is not stored: every read asks
				/// a2DTexanim using "&lt;name&gt;.texanim" and sort_key. Its tags always use the
				/// neutral grey and the full texture.
				/// </summary>
				private class aTexanimStuff : aCtrlStuff
				{
					public class aTexanimTag
					{
					    public Rect sourceRect;
					    public int leftBorder = 0;
					    public int rightBorder = 0;
					    public int topBorder = 0;
					    public int bottomBorder = 0;
					    public Color color;
					    public Material mat = null;
					}

					private string _texName = string.Empty;
				    public Dictionary<string, aTexanimTag> Tags = new Dictionary<string, aTexanimTag>();

				    public aTexanimStuff(aCompoundTextureName compoundTextureName)
				        : base(compoundTextureName)
				    {
					   // The base constructor has already set _textureName. For a descriptor with
					   // good false it is empty, giving ".texanim".
					   _texName = _textureName + ".texanim";
				    }

			    public Color CompoundColor {
			        get {
			            return _compoundTextureName.color;
			        }
			        set {
			            _compoundTextureName.color = value;
			        }
			    }

				public override Texture texture {
					get {
						return a2DTexanim.pTexture(_texName, _compoundTextureName.sort_key);
					}
				}

			    /// <summary>
			    /// No texture check here, because texture comes from a2DTexanim. As with images, an
			    /// unusable bundle still marks the loader ready without caching it.
			    /// </summary>
			    protected override void doPrepare()
			    {
			        if (!_good)
			            return;

			        if (_abFetcher != null)
			        {
			            // 判断一下是否已经读完
			            if (_abFetcher.IsReady)
			            {
			                if (_abFetcher.usable)
			                {
													// OK Load ab file
			                    AssetCacher.AddFetcherToCache(ref _abFetcher, _compoundTextureName.sort_key);
			                }
			            }
			            else
			            {
			                return;
			            }
			        }

			        _ready = true;
			    }
				}

				/// <summary>
				/// Example: "btn.frame@common" gives picName "btn", type FRAME, abID "common" and
				/// sort_key "ui/common". "btn" alone gives IMAGE with an empty abID and sort_key
				/// "ui/".
				/// </summary>
				private static aCompoundTextureName doMakeCompoundTextureName(string imgName, string tag, Color _color)
				{
				    string picType = string.Empty;
				    string picName = string.Empty;
				    string abID = string.Empty;
				    string[]    strAry;

				    if (imgName != null && imgName.Length > 0)
				    {
				        strAry = doParseImageName(imgName);
				        picName = strAry[0];
				        picType = strAry[1];
				        abID = strAry[2];
				    }

				    aCompoundTextureName compoundTextureName = new aCompoundTextureName();
				    compoundTextureName.id = imgName;
				    compoundTextureName.color = _color;

				    if (picType.Equals("frame"))
				    {
				        compoundTextureName.cType = eCompoundTexture.FRAME;
				    }
				    else if (picType.Equals("image"))
				    {
				        compoundTextureName.cType = eCompoundTexture.IMAGE;
				    }
				    else if (picType.Equals("texanim"))
				    {
				       compoundTextureName.cType = eCompoundTexture.TEXANIM;
				    }
				    else
				    {
				        // Only a non-empty unknown type is logged. A name with no type quietly
				        // becomes IMAGE.
				        if (picType.Length > 0)
				        {
					    Debug.LogWarning(string.Format ("doMakeCompoundTextureName: imgName={0}, set to IMAGE type", imgName));
				        }
				        compoundTextureName.cType = eCompoundTexture.IMAGE;
				    }

				    compoundTextureName.picName = picName;
				    compoundTextureName.abID = abID;
				    compoundTextureName.tag = tag != null ? tag : string.Empty;

				    // Marks nameless descriptors so drawCompound skips them.
				    if (compoundTextureName.picName == string.Empty)
				    {
				        compoundTextureName.good = false;
				    }

				    compoundTextureName.sort_key = string.Format("ui/{0}", abID);

				    return compoundTextureName;
				}

				/// <summary>
				/// Splits "name.type@bundle" into {name, type, bundle}, using empty strings for
				/// missing parts. Only the first two '.' and '@' segments count: "a.b.c@x@y" gives
				/// {"a", "b", "x"}.
				/// </summary>
				private static string[] doParseImageName(string imgName)
				{
				    string[] ary = new string[3];
				    // "@@" is collapsed before splitting, so "a@@b" parses exactly like "a@b".
				    string name = imgName.Replace("@@", "@");

				    string[] sAry = name.Split('@');
				    string[] nameType = sAry[0].Split('.');
				    ary[0] = nameType[0];
				    ary[1] = nameType.Length < 2 ? string.Empty : nameType[1];
				    ary[2] = sAry.Length < 2 ? string.Empty : sAry[1];

				    return ary;
				}

				/// <summary>
				/// Creates the loader on any event type, so loading starts in layout passes too.
				/// Drawing and the readiness polling happen only on Repaint.
				/// </summary>
				private static void doDrawFrame(Rect rcScreen, aCompoundTextureName compoundTextureName)
				{
				    if (!_dfData.ContainsKey(compoundTextureName.id))
				    {
				        aFrameStuff frameData = new aFrameStuff(compoundTextureName);
				        _dfData.Add(compoundTextureName.id, frameData);
				    }

				    if (Event.current.type == EventType.Repaint)
				    {
				        if (_dfData.ContainsKey(compoundTextureName.id))
				        {
				            aFrameStuff frameData = _dfData[compoundTextureName.id];

				            if (frameData.IsReady)
				            {
					            if (frameData.texture != null)
					            {
					                // sourceRect is in normalised texture coordinates. The four
					                // borders are pixel widths kept unstretched when the texture
					                // is scaled to rcScreen.
					                Graphics.DrawTexture(rcScreen, frameData.texture, frameData.sourceRect, frameData.leftBorder, frameData.rightBorder, frameData.topBorder, frameData.bottomBorder, frameData.color, frameData.mat);
					            }
				            }
				            else
				            {
				                // Centre of the target rect, where the waiting animation is drawn.
				                float   px = (rcScreen.xMax + rcScreen.xMin) * 0.5f;
				                float   py = (rcScreen.yMax + rcScreen.yMin) * 0.5f;
				                GuiHelper.waitTexanim.onDraw(new Vector2(px, py), 1.0f);
				            }
				        }
				        else
				        {
				            Debug.LogError("NG!");
				        }
				    }
				}

				/// <summary>
				/// Unlike the draw step, the tag-building step runs on every event type.
				/// </summary>
				private static void doDrawImage(Rect rcScreen, aCompoundTextureName compoundTextureName, string tagID)
				{
				    if (!_diData.ContainsKey(compoundTextureName.id))
				    {
					aImageStuff imgStuff = new aImageStuff(compoundTextureName);
					_diData.Add(compoundTextureName.id, imgStuff);
				    }

				    if (_diData.ContainsKey(compoundTextureName.id))
				    {
					aImageStuff	imgStuff = _diData[compoundTextureName.id];

					if (imgStuff.IsReady)
					{
					    if (imgStuff.texture == null)
					        return;

					    // Each tag is built once, on the first call that sees it after the loader
					    // is ready. Later calls reuse the stored rect and colour.
					    if (!imgStuff.Tags.ContainsKey(tagID))
					    {
							// The "<texture>.image" XML is read only for a non-empty tag, and only
							// once per loader.
							if (tagID.Length > 0 && ReferenceEquals(imgStuff.imageXml, null))
							{
								string		_xmlName = imgStuff.textureName + ".image";
				        TextAsset _imageXmlText = AssetCacher.FindObject(_xmlName, compoundTextureName.sort_key) as TextAsset;

								if (_imageXmlText == null)
								{
								    Debug.LogWarning(string.Format("doDrawImage {0} is missing", _xmlName));
								}
								else
								{
								    imgStuff.imageXml = XMLDataMgr.Instance.GetXMLData(_imageXmlText);
								    // Spins until the XML reports ready, so the tag is complete
								    // before it is stored.
								    while (!imgStuff.imageXml.IsReadyQuantum(1000)) { }
								}
							}

							aImageStuff.aImageTag	tag = new aImageStuff.aImageTag();
							if (!ReferenceEquals(imgStuff.imageXml, null))
							{
								XMLData	imageXml = imgStuff.imageXml;

								// rect holds pixel corners x0, y0, x1, y1, turned into position
								// and size. Example: with a 256×256 texture, (0, 0, 64, 32)
								// becomes the normalised rect (0, 0.875, 0.25, 0.125).
								Vector4 _rect = imageXml.readVector4(string.Format ("root/{0}/{1}", tagID, "rect"));
								Vector4	_color = imageXml.readVector4(string.Format ("root/{0}/{1}", tagID, "color"));

								// Maps 0–255 to 0–0.5, so (255, 255, 255, 255) becomes 0.5 in
								// every channel, the same neutral grey used when no XML is
								// present.
								tag.color = _color / 255f / 2f;
								tag.sourceRect = CalTextureSourceRect(imgStuff.texture, new Rect(_rect[0], _rect[1], _rect[2] - _rect[0], _rect[3] - _rect[1]));
							}
							else
							{
								// With no XML (empty tag or missing file), the tag uses the whole
								// texture with the neutral grey.
								tag.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
								tag.sourceRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
							}
							imgStuff.Tags.Add(tagID, tag);
					    }

						}
				    }

				    // Draws nothing until a tag entry exists for tagID.
				    if (Event.current.type == EventType.Repaint && _diData.ContainsKey(compoundTextureName.id))
				    {
					aImageStuff  imgStuff = _diData[compoundTextureName.id];
					if (imgStuff.Tags.ContainsKey(tagID))
					{
					    if (imgStuff.IsReady)
					    {
						aImageStuff.aImageTag    tag = imgStuff.Tags[tagID];
				        Texture  tex = imgStuff.texture;
						if (tex != null)
						{
						    // The draw colour is chosen per call, so the shared descriptor keeps
						    // its own colour.
						    Color drawColor;
						    if (compoundTextureName.color == Color.clear)
						    {
							drawColor = tag.color;
						    }
						    else
						    {
							drawColor = compoundTextureName.color;
						    }

						    Graphics.DrawTexture(rcScreen, tex, tag.sourceRect, tag.leftBorder, tag.rightBorder, tag.topBorder, tag.bottomBorder, drawColor, tag.mat);
						}
					    }
					    else
					    {
						float   px = (rcScreen.xMax + rcScreen.xMin) * 0.5f;
						float   py = (rcScreen.yMax + rcScreen.yMin) * 0.5f;
						GuiHelper.waitTexanim.onDraw(new Vector2 (px, py), 1.0f);
					    }
					}
				    }
				}

						/// <summary>
						/// The first call only creates the loader. The tag is added on a later call
						/// once the loader is ready. Until then, Repaint shows the waiting
						/// animation instead of nothing.
						/// </summary>
						private static void doDrawTexanim(Rect rcScreen, aCompoundTextureName compoundTextureName, string tagID)
						{
						    aTexanimStuff	texanimStuff = null;

							if (!_dtData.TryGetValue(compoundTextureName.id, out texanimStuff))
							{
								texanimStuff = new aTexanimStuff(compoundTextureName);
								_dtData.Add(compoundTextureName.id, texanimStuff);
							}
							else if (texanimStuff.IsReady)
						    {
						        if (texanimStuff.texture == null)
						            return;

						        if (!texanimStuff.Tags.ContainsKey(tagID))
						        {
						            aTexanimStuff.aTexanimTag	tag = new aTexanimStuff.aTexanimTag();
						            tag.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
						            tag.sourceRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);

						            texanimStuff.Tags.Add(tagID, tag);
						        }
						    }

						    if (Event.current.type == EventType.Repaint && texanimStuff != null)
						    {
						        if (texanimStuff.Tags.ContainsKey(tagID) && texanimStuff.IsReady)
						        {
						            aTexanimStuff.aTexanimTag    tag = texanimStuff.Tags[tagID];
						            Texture	tex = texanimStuff.texture;

						            if (tex != null)
						            {
						                Color drawColor;
						                if (compoundTextureName.color == Color.clear)
						                {
						                    drawColor = tag.color;
						                }
						                else
						                {
						                    drawColor = compoundTextureName.color;
						                }

						                Graphics.DrawTexture(rcScreen, tex, tag.sourceRect, tag.leftBorder, tag.rightBorder, tag.topBorder, tag.bottomBorder, drawColor, tag.mat);
						            }
						        }
						        else
						        {
						            float   px = (rcScreen.xMax + rcScreen.xMin) * 0.5f;
						            float   py = (rcScreen.yMax + rcScreen.yMin) * 0.5f;
						            GuiHelper.waitTexanim.onDraw(new Vector2(px, py), 1.0f);
						        }
						    }
						}

				/// <summary>
				/// Converts a pixel rect, measured from the top edge, into the bottom-up normalised
				/// rect that DrawTexture expects. Example: a 128×64 texture with rect (32, 16, 64,
				/// 32) gives x 0.25, y (64−48)/64 = 0.25, w 0.5, h 0.5. A zero-sized texture gives
				/// the full rect.
				/// </summary>
				private static Rect CalTextureSourceRect(Texture texture, Rect rect)
				{
				    float   sourceWidth = texture.width;
				    float   sourceHeight = texture.height;
				    if (sourceWidth > 0 && sourceHeight > 0)
				    {
				        float   x = rect.xMin / sourceWidth;
				        float   y = (sourceHeight - rect.yMax) / sourceHeight;
				        float   w = rect.width / sourceWidth;
				        float   h = rect.height / sourceHeight;

				        Rect    returnedRect = new Rect(x, y, w, h);

				        return returnedRect;
				    }
				    else
				        return new Rect(0.0f, 0.0f, 1.0f, 1.0f);
				}
		}
	}
