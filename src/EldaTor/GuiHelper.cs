/*
 * Small static IMGUI helpers: a shared waiting animation that GuiDrawHelper draws while assets
 * load, solid rectangles and outlines made from cached one-pixel textures, anchor-based rect
 * placement, per-owner window IDs, mouse position in GUI coordinates, and text measuring and
 * wrapping through a GUIStyle. The colour-texture cache and the window-ID table are static and
 * never cleared, so they last for the whole process.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UjAb;

namespace EldaTor
{
    public static class GuiHelper
    {
        /// <summary>
        /// Shared waiting animation, drawn by GuiDrawHelper at the centre of any rect still
        /// loading.
        /// </summary>
        private static a2DTexanim _waitTexanim = new a2DTexanim("_tex_wait.texanim", string.Empty);
        public static a2DTexanim waitTexanim {
            get {
                return _waitTexanim;
            }
        }

		/// <summary>
		/// Names which point of the rect calRect places at pos, in y-down GUI coordinates.
		/// </summary>
		public enum eAnchor
        {
            LEFT_TOP = 0,
            LEFT = 1,
            LEFT_DOWN = 2,
            CENTER_DOWN = 3,
            RIGHT_DOWN = 4,
            RIGHT = 5,
            RIGHT_TOP = 6,
            CENTER_TOP = 7,
            CENTER = 8,
        }

        /// <summary>
        /// One texture per distinct colour ever requested, never released.
        /// </summary>
        private static Dictionary<Color, Texture2D> _pctData = new Dictionary<Color, Texture2D>();

        /// <summary>
        /// Draws four strips just outside rect. The top and bottom strips are widened by thickness
        /// on each side to cover the corners. Example: rect (10, 10, 100, 50) with thickness 2
        /// gives top (8, 8, 104, 2), bottom (8, 60, 104, 2), left (8, 10, 2, 50) and right (110,
        /// 10, 2, 50).
        /// </summary>
        public static void DrawEdge(Rect rect, Color color, int thickness)
        {
            Rect top = new Rect(rect.x - thickness, rect.y - thickness, rect.width + 2 * thickness, thickness);
            Rect bot = new Rect(rect.x - thickness, rect.y + rect.height, rect.width + 2 * thickness, thickness);
            Rect left = new Rect(rect.x - thickness, rect.y, thickness, rect.height);
            Rect right = new Rect(rect.x + rect.width, rect.y, thickness, rect.height);

            DrawRectangle(top, color);
            DrawRectangle(bot, color);
            DrawRectangle(left, color);
            DrawRectangle(right, color);
        }
        /// <summary>
        /// Only Repaint draws. Other event types return without drawing.
        /// </summary>
        public static void DrawRectangle(Rect rect, Color color)
        {
            if (Event.current.type == EventType.Repaint)
            {
                Graphics.DrawTexture(rect, TextureWithColor(color));
            }
        }

        /// <summary>
        /// Sets the size from size, then moves the rect so the anchored point sits on pos. Example:
        /// CENTER with pos (100, 100) and size (40, 20) gives (80, 90, 40, 20). RIGHT_DOWN with the
        /// same inputs gives (60, 80, 40, 20).
        /// </summary>
        public static void calRect(ref Rect rc, Vector2 pos, Vector2 size, eAnchor anchor)
        {
            rc.width = size.x;
            rc.height = size.y;
            switch (anchor)
            {
                case eAnchor.LEFT_TOP:
                    {
                        rc.x = pos.x;
                        rc.y = pos.y;
                        break;
                    }
                case eAnchor.LEFT:
                    {
                        rc.x = pos.x;
                        rc.y = pos.y - rc.height * 0.5f;
                        break;
                    }
                case eAnchor.LEFT_DOWN:
                    {
                        rc.x = pos.x;
                        rc.y = pos.y - rc.height;
                        break;
                    }

                case eAnchor.CENTER_DOWN:
                    {
                        rc.x = pos.x - rc.width * 0.5f;
                        rc.y = pos.y - rc.height;
                        break;
                    }

                case eAnchor.RIGHT_DOWN:
                    {
                        rc.x = pos.x - rc.width;
                        rc.y = pos.y - rc.height;
                        break;
                    }

                case eAnchor.RIGHT:
                    {
                        rc.x = pos.x - rc.width;
                        rc.y = pos.y - rc.height * 0.5f;
                        break;
                    }

                case eAnchor.RIGHT_TOP:
                    {
                        rc.x = pos.x - rc.width;
                        rc.y = pos.y;
                        break;
                    }

                case eAnchor.CENTER_TOP:
                    {
                        rc.x = pos.x - rc.width * 0.5f;
                        rc.y = pos.y;
                        break;
                    }
                case eAnchor.CENTER:
                    {
                        rc.x = pos.x - rc.width * 0.5f;
                        rc.y = pos.y - rc.height * 0.5f;
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Hands out stable integer window IDs per owner string for the life of the process.
        /// </summary>
        public static class UnityWindowID
        {
            private static int _defaultID = 0;
            private static Dictionary<string, int> _idCache = new Dictionary<string, int>();

            public static int NoneID()
            {
                return -1;
            }

            /// <summary>
            /// The first call for an owner gets the next counter value, starting at 1, and later
            /// calls return the same value. A null owner makes the dictionary lookup throw.
            /// </summary>
            public static int MakeID(string sOwner)
            {
                if (_idCache.ContainsKey(sOwner))
                    return _idCache[sOwner];

                int id = ++_defaultID;

                _idCache.Add(sOwner, id);

                return id;
            }
        }

        /// <summary>
        /// Input uses a bottom-left origin and GUI uses top-left, so y is flipped. With a screen
        /// height of 600, input y 100 becomes 500.
        /// </summary>
        public static Vector2 mousePosition {
            get {
                Vector2 mousePos = Input.mousePosition;
                mousePos.y = Screen.height - mousePos.y;

                return mousePos;
            }
        }

        /// <summary>
        /// Creates and caches a 1×1 texture the first time a colour is seen. Later calls with an
        /// equal Color return the same texture object.
        /// </summary>
        public static Texture2D TextureWithColor(Color color)
        {
            if (!_pctData.ContainsKey(color))
            {
                Texture2D _tex = new Texture2D(1, 1);
                _tex.SetPixel(1, 1, color);
                _tex.Apply();

                _pctData.Add(color, _tex);
            }

            return _pctData[color];
        }

        /// <summary>
        /// Estimates a padded box for content. It returns false only for an empty string, which
        /// also leaves calSize zero.
        /// </summary>
        public static bool calStrArea(string content, int fontSize, ref Vector2 calSize, GUIStyle guiStyle)
        {
            bool flag = false;
            calSize = Vector2.zero;

            if (content == string.Empty)
                return false;

            if (content.IndexOf('\n') != -1)
            {
                string[] strAry = content.Split('\n');
                if (strAry.Length <= 1)
                {
                    flag = true;
                }
                else
                {
                    float maxWith = 0;
                    Vector2 itemSize = Vector2.zero;

                    foreach (string str in strAry)
                    {
                        itemSize = guiStyle.CalcSize(new GUIContent(str));
                        if (itemSize.x > maxWith)
                            maxWith = itemSize.x;
                    }
                    // Multi-line text: the width is the widest line plus fontSize. The height uses
                    // the last line's height times the line count plus one, so three lines of
                    // height 20 give 80.
                    calSize.x = maxWith + fontSize;
                    calSize.y = (itemSize.y) * strAry.Length + itemSize.y;
                }
            }
            else
            {
                flag = true;
            }

            // Single-line text: the measured size plus 2×fontSize in width and fontSize in height.
            if (flag)
            {
                calSize = guiStyle.CalcSize(new GUIContent(content));
                calSize.x += 2 * fontSize;
                calSize.y += fontSize;
            }

            return true;
        }

        /// <summary>
        /// Inserts line breaks so content fits fixSize.x, writing the result back through content.
        /// Text that already fits is left unchanged, and the method returns true for any non-empty
        /// input.
        /// </summary>
        public static bool calFixSizeString(ref string content, Vector2 fixSize, GUIStyle guiStyle)
        {
            if (content == string.Empty)
                return false;

            GUIContent tempContent = new GUIContent(content);
            Vector2 tempSize = Vector2.zero;
            Vector2 calSize = Vector2.zero;

            calSize = tempSize = guiStyle.CalcSize(tempContent);

            if (calSize.x > fixSize.x)
            {
                char[] charAry = content.ToCharArray();
                content = string.Empty;
                int curLen = 0;
                // Proportional fonts: each character is measured and its width added to a running
                // line length, and existing newlines reset that length.
                if (!guiDefine.MonospacedFont)
                {
                    for (int i = 0; i < charAry.Length; ++i)
                    {
                        if (charAry[i] == '\n')
                        {
                            curLen = 0;
                            content += charAry[i];
                            continue;
                        }

                        tempContent.text = charAry[i].ToString();
                        tempSize = guiStyle.CalcSize(tempContent);
                        // Breaks before the character once the line length passes fixSize.x minus
                        // one font size, leaving that much margin.
                        if ((curLen += (int)tempSize.x) > fixSize.x - guiStyle.fontSize)
                        {
                            curLen = 0;
                            content += "\n";
                        }

                        content += charAry[i];
                    }
                }
                else
                {
                    // Monospaced fonts: the first character's width sets how many characters fit
                    // per line. Example: width 100 and character width 10 allow 10 per line, so 25
                    // characters need 2 breaks.
                    content = new string(charAry);
                    tempContent.text = content[0].ToString();
                    tempSize = guiStyle.CalcSize(tempContent);
                    int strCountPerLine = (int)(fixSize.x / tempSize.x);
                    int lineCount = content.Length / strCountPerLine;
                    for (int i = 0; i < lineCount; ++i)
                    {
                        // Each earlier inserted "\n" shifts later positions by one, hence "+ i".
                        // In the example above, breaks go at 10 and 21.
                        content = content.Insert(strCountPerLine + i * strCountPerLine + i, "\n");
                    }
                }
            }

            return true;
        }


    }
}
