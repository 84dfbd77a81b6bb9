/*
 * Draws lines in immediate-mode GUI, so it must be called while the GUI is drawing. It rotates the
 * GUI matrix around the start point, draws an axis-aligned rectangle as long as the line and as
 * tall as its thickness, then rotates back. A colour line uses a cached one-pixel texture
 * stretched over that rectangle, while a texture line tiles the texture inside it.
 */
using UnityEngine;

namespace TorroNor
{
    public static class GuiHelper
    {
        /// <summary>
        /// One cached 1×1 texture, reused while calls keep the same colour. Each change of colour
        /// destroys it and builds a new one.
        /// </summary>
        private static Texture2D _coloredLineTexture;
        private static Color _coloredLineColor;

        public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color)
        {
            // Thickness defaults to one pixel.
            DrawLine(lineStart, lineEnd, color, 1);
        }

        public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Color color, int thickness)
        {
            if (_coloredLineTexture == null || _coloredLineColor != color)
            {
                _coloredLineColor = color;
                if (_coloredLineTexture != null) Object.Destroy(_coloredLineTexture);
                _coloredLineTexture = new Texture2D(1, 1);
                _coloredLineTexture.SetPixel(0, 0, _coloredLineColor);
                _coloredLineTexture.wrapMode = TextureWrapMode.Repeat;
                _coloredLineTexture.Apply();
            }
            DrawLineStretched(lineStart, lineEnd, _coloredLineTexture, thickness);
        }

        public static void DrawLineStretched(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
        {
            Vector2 lineVector = lineEnd - lineStart;
            // Atan only covers ±90°, so 180 is added for lines pointing left.
            float angle = Mathf.Rad2Deg * Mathf.Atan(lineVector.y / lineVector.x);
            if (lineVector.x < 0)
            {
                // Worked: from (0,0) to (-10,0), Atan(0/-10) gives 0 and the line gets 180. A
                // vertical line divides by zero, giving an infinite ratio, which Atan turns into
                // ±90.
                angle += 180;
            }
            if (thickness < 1)
            {
                thickness = 1;
            }


            // thickness / 2 is integer division, so Ceil receives a whole number: thickness 3
            // gives offset 1 and thickness 4 gives offset 2.
            int thicknessOffset = (int)Mathf.Ceil(thickness / 2);
            GUIUtility.RotateAroundPivot(angle, lineStart);
            GUI.DrawTexture(new Rect(lineStart.x, lineStart.y - thicknessOffset, lineVector.magnitude, thickness), texture);
            // Rotating back by the same angle restores the GUI matrix; without it, everything
            // drawn afterwards would be rotated.
            GUIUtility.RotateAroundPivot(-angle, lineStart);


        }

        public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture)
        {
            DrawLine(lineStart, lineEnd, texture, 1);
        }

        public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
        {
            Vector2 lineVector = lineEnd - lineStart;
            float angle = Mathf.Rad2Deg * Mathf.Atan(lineVector.y / lineVector.x);
            if (lineVector.x < 0)
            {
                angle += 180;
            }
            if (thickness < 1)
            {
                thickness = 1;
            }

            int thicknessOffset = (int)Mathf.Ceil(thickness / 2);
            // The rectangle is built before rotation in unrotated space, starting at the line's
            // start point.
            Rect position = new Rect(lineStart.x, lineStart.y - thicknessOffset, Vector2.Distance(lineStart, lineEnd), thickness);
            GUIUtility.RotateAroundPivot(angle, lineStart);
            // The group clips the tiles at the rectangle's edge, and the tile positions inside it
            // are relative to the group.
            GUI.BeginGroup(position);
            int width  = Mathf.RoundToInt(position.width);
            int height = Mathf.RoundToInt(position.height);
            // Tiles step by the texture's own size, so a 4-pixel-wide texture on a 10-pixel line
            // draws at 0, 4 and 8, and the last tile is cut off at 10.
            for (int i = 0; i < height; i += texture.height)
            {
                for (int j = 0; j < width; j += texture.width)
                {
                    GUI.DrawTexture(new Rect(j, i, texture.width, texture.height), texture);
                }
            }
            GUI.EndGroup();
            GUIUtility.RotateAroundPivot(-angle, lineStart);

        }
    }
}
