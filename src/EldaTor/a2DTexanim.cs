/*
 * Plays a looping texture animation described by an XML text asset, with one texture per frame,
 * advanced by elapsed time. The first instance built for a file name loads the frame textures, fps
 * and start frame, and is stored in a static cache keyed by that name. Later instances for the
 * same name copy those values. tick advances every active cached instance, while drawing and size
 * queries read the cached instance for the name rather than the calling object. pTexture builds an
 * instance and advances it once to return the current frame's texture.
 */
using UnityEngine;
using System.Collections.Generic;


namespace EldaTor
{
    public class a2DTexanim
    {
        bool _active;
        string _texFileName;
        XMLData _texanimData;
        float _fps;
        float _animFrame;
        int _iFrame;
        private List<Texture> _textures = null;
        private Texture _curTexture = null;
        private float _lastTime = 0;


        public bool active
        {
            get { return _active; }
            set { _active = value; }
        }

        /// <summary>
        /// Draws the cached instance's current frame centred on pos. For example, a 64x32 texture
        /// at scale 2 and pos (100,100) fills the rect at (36,68) sized 128x64.
        /// </summary>
        public void onDraw(Vector2 pos, float scale)
        {
            if (_cacheTexanim.ContainsKey(_texFileName))
            {
                a2DTexanim texanim = _cacheTexanim[_texFileName];
                if (texanim._curTexture != null && texanim._iFrame < texanim._textures.Count)
                {
                    float draw_x = pos.x;
                    float draw_y = pos.y;

                    float draw_width = texanim.width() * scale;
                    float draw_height = texanim.height() * scale;

                    Rect drawrect = new Rect(draw_x - draw_width * 0.5f, draw_y - draw_height * 0.5f, draw_width, draw_height);
                    GUI.DrawTexture(drawrect, texanim._curTexture);
                }
            }
        }

        /// <summary>
        /// Returns 0 when the file name has no cache entry or that entry has no current frame yet;
        /// height follows the same rule.
        /// </summary>
        public int width()
        {
            if (_cacheTexanim.ContainsKey(_texFileName))
            {
                a2DTexanim texanim = _cacheTexanim[_texFileName];
                if (texanim._iFrame < texanim._textures.Count && texanim._curTexture != null)
                {
                    return texanim._curTexture.width;
                }
            }
            return 0;
        }

        public int height()
        {
            if (_cacheTexanim.ContainsKey(_texFileName))
            {
                a2DTexanim texanim = _cacheTexanim[_texFileName];
                if (texanim._iFrame < texanim._textures.Count && texanim._curTexture != null)
                {
                    return texanim._curTexture.height;
                }

            }
            return 0;
        }

        /// <summary>
        /// Advances by elapsed seconds times fps and wraps at the frame count. At 10 fps, 0.25 s
        /// after the last call, 3.0 becomes 5.5, which wraps to 1.5 with four frames, so frame 1
        /// shows.
        /// </summary>
        void calculateFrame()
        {

            float deltaTime = Time.time - _lastTime;
            _animFrame += deltaTime * _fps;
            _lastTime = Time.time;

            _animFrame %= _textures.Count;
            _iFrame = (int)(_animFrame);


            if (_iFrame < _textures.Count)
            {
                _curTexture = _textures[_iFrame];
            }
        }

        static Dictionary<string, a2DTexanim> _cacheTexanim = new Dictionary<string, a2DTexanim>();

        public a2DTexanim(string texanim,string sort_key)
        {
            _texFileName = texanim;
            _active = true;

            if (!_cacheTexanim.ContainsKey(texanim))
            {


                TextAsset file = AssetCacher.FindObject(texanim,sort_key) as TextAsset;

                if (file != null)
                {
                    _texanimData = XMLDataMgr.Instance.GetXMLData(file);

                    while (!_texanimData.IsReady()) ;

                    List<string> textures = _texanimData.readStrings("root/texture");
                    string frames = _texanimData.readString("root/frames");

                    _textures = new List<Texture>(frames.Length);

                    // Each character of the frames string selects a texture by its offset from
                    // 'a', so frames "abca" with three textures plays t0, t1, t2, t0.
                    foreach (char ch in frames)
                    {
                        int index = ch - 'a';
                        string texpath = textures[index];
                        _textures.Add(AssetCacher.FindObject(texpath, sort_key) as Texture);
                    }

                    _fps = _texanimData.readFloat("root/fps", 10);
                    // Without firstFrame, the start is a random position below the frame count.
                    _animFrame = _texanimData.readFloat("root/firstFrame", UnityEngine.Random.value * 100 % _textures.Count);
 
                    _cacheTexanim.Add(texanim, this);
                }
                else
                {
                    Debug.LogWarning(string.Format("a2DTexanim: load {0}", texanim));
                    // A missing asset leaves the instance inactive and uncached.
                    _active = false;
                }
            }
            else
            {
                _textures = _cacheTexanim[texanim]._textures;
                _fps = _cacheTexanim[texanim]._fps;
                _animFrame = _cacheTexanim[texanim]._animFrame;
            }

        }

        public static Texture pTexture(string texanim, string sort_key)
        {
            a2DTexanim anim = new a2DTexanim(texanim, sort_key);
            if (anim.active)
            {
                anim.calculateFrame();
            }

            return anim._curTexture;
        }

        public static void tick()
        {

            foreach (a2DTexanim anim in _cacheTexanim.Values)
            {
                if (anim.active)
                {
                    anim.calculateFrame();
                }
            }

        }




    };


}
