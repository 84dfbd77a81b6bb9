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
            Vector2 d = lineEnd - lineStart;
            // 57.2957795 is 180/π, converting radians to degrees. Atan only covers ±90°, so 180 is
            // added for lines pointing left.
            float offset = 57.2957795f * Mathf.Atan(d.y / d.x);
            if (d.x < 0)
            {
                offset += 180;
            }
            if (thickness < 1)
            {
                thickness = 1;
            }


            // thickness / 2 is integer division before Ceil: thickness 3 gives 1 and thickness 4
            // gives 2.
            int offsetY = (int)Mathf.Ceil((float)(thickness / 2));
            // The GUI matrix is rotated around the start point for this draw only and turned back
            // afterwards, so later GUI calls are not rotated.
            GUIUtility.RotateAroundPivot(offset, lineStart);
            GUI.DrawTexture(new Rect(lineStart.x, lineStart.y - offsetY, d.magnitude, (float)thickness), texture);
            GUIUtility.RotateAroundPivot(-offset, lineStart);


        }

        public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture)
        {
            DrawLine(lineStart, lineEnd, texture, 1);
        }

        /// <summary>
        /// Tiles the texture at its native size inside a group rather than stretching it; the group
        /// clips the last row and column of tiles.
        /// </summary>
        public static void DrawLine(Vector2 lineStart, Vector2 lineEnd, Texture2D texture, int thickness)
        {
            Vector2 d = lineEnd - lineStart;
            float offset = 57.2957795f * Mathf.Atan(d.y / d.x);
            if (d.x < 0)
            {
                offset += 180;
            }
            if (thickness < 1)
            {
                thickness = 1;
            }

            int offsetY = (int)Mathf.Ceil((float)(thickness / 2));
            Rect position = new Rect(lineStart.x, lineStart.y - offsetY, Vector2.Distance(lineStart, lineEnd), (float)thickness);
            GUIUtility.RotateAroundPivot(offset, lineStart);
            GUI.BeginGroup(position);
            int width  = Mathf.RoundToInt(position.width);
            int height = Mathf.RoundToInt(position.height);
            for (int i = 0; i < height; i += texture.height)
            {
                for (int j = 0; j < width; j += texture.width)
                {
                    GUI.DrawTexture(new Rect((float)j, (float)i, (float)texture.width, (float)texture.height), texture);
                }
            }
            GUI.EndGroup();
            GUIUtility.RotateAroundPivot(-offset, lineStart);

        }
    }
}
