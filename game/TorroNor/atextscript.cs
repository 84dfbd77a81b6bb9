/*
 * Draws text with inline codes through GUILayout inside a given rectangle. Text is split on
 * spaces, and each word is scanned for '#' codes (colour, font) and backslash escapes. Runs of
 * ordinary characters are gathered into a pending label. A code does not restyle text at once: it
 * sets a pending colour or font, which is applied when the next run of ordinary characters flushes
 * the pending label. Rows are broken at a literal backslash-n or when an estimated width, 8.5 px
 * per character, would reach the rectangle's width.
 */
using System;
using UnityEngine;

namespace TorroNor
{
    public class atextscript : MonoBehaviour
    {
        public GUISkin skin;

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// Reads hex digits right to left, weighting each by a growing power of 16: "8F" gives 15 +
        /// 8 × 16 = 143. Any character outside 0-9 and A-F, including the padding spaces, returns
        /// -1; an empty string returns 0.
        /// </summary>
        int HexStringToInt(string hexString)
        {
            int ret = 0;
            int multiplier = 1;

            hexString = hexString.ToUpper();
            char[] hexChars = hexString.ToCharArray(0, hexString.Length);

            for (int i = hexString.Length - 1; i >= 0; i--)
            {
                int val = 0;
                if (hexChars[i] >= '0' && hexChars[i] <= '9') // A number
                {
                    val = hexChars[i] - '0';
                }
                else if (hexChars[i] >= 'A' && hexChars[i] <= 'F')
                {
                    val = hexChars[i] - 'A' + 10;
                }
                else
                {
                    return -1;
                }

                ret += val * multiplier;
                multiplier *= 16;
            }

            return ret;
        }

        public void FancyLabel(Rect rect, string text, Font normalFont, Font boldFont, Font italicFont, TextAlignment alignment)
        {
            // Store original values
            Color backupColor = GUI.skin.GetStyle("Label").normal.textColor;
            // backupColor starts as the skin's label colour and later holds the pending colour;
            // backupFont is used when no normal font is given.
            Font backupFont = GUI.skin.font;

            // Set up basic GUI Style
            Font newFont = null;
            GUIStyle style = new GUIStyle();
            style.normal.textColor = backupColor;
            
            if (normalFont != null) style.font = normalFont;
            else style.font = backupFont;

            style.padding.bottom = -5;


            // Start Drawing
            GUILayout.BeginArea(rect);
            GUILayout.BeginVertical(GUILayout.ExpandHeight(true), GUILayout.Width(rect.width), GUILayout.MinWidth(rect.width));
            GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true), GUILayout.Width(rect.width), GUILayout.MinWidth(rect.width));
            
            
            // Position the text where you want it to start
            if (alignment == TextAlignment.Right || alignment == TextAlignment.Center)
            {
                // Right and centre alignment put flexible space before the row's content; left and
                // centre put it after, so centre gets both.
                GUILayout.FlexibleSpace();
            }

            int newline = 0;
            bool makeNewLabel = false;
            double charWidth = 0;
            // A fixed width estimate per character, used for wrapping whatever the font.
            double charMultiplier = 8.5;

            // Real line breaks are removed, so only the literal backslash-n escape starts a new
            // row.
            text = text.Replace("\n", "");
            text = text.Replace("\r", "");
            string[] textSplit = text.Split(new char[]{' '}); 
            string newText = "";
            // Process formatting and newlines
            
            for (int currentWord = 0; currentWord < textSplit.Length; currentWord++)
            {
                if (currentWord != 0)
                {
                    newText += " ";
                    // Each separating space adds one character width to the estimate.
                    charWidth += charMultiplier;
                }
                for (int character = 0; character < textSplit[currentWord].Length; character++)
                {
                    // Newline encountered
                    if (textSplit[currentWord][character] == '\\')
                    {
                        // A backslash ending the word is followed by nothing and is dropped.
                        char next = (textSplit[currentWord] + " ")[character + 1];
                        if (next == 'n')
                        {
                            // Counts pending row breaks, which take effect only at the next run of
                            // ordinary characters, so a trailing backslash-n has no effect.
                            newline++;
                        }
                        else if (next == '#')
                        {
                            newText += '#';
                        }

                        // Skips the escaped character, so an unknown escape drops both the
                        // backslash and the character after it.
                        character += 1;
                    }
                    // Formatting encountered
                    else if (textSplit[currentWord][character] == '#')
                    {
                        makeNewLabel = true;
                        // The code after '#', padded with spaces when the word ends sooner.
                        string code = textSplit[currentWord].Substring(character + 1).PadRight(8);

                        // Color change
                        if (code[0] == '!')
                        {
                            // "#!" sets the pending colour back to the skin's label colour.
                            backupColor = GUI.skin.GetStyle("Label").normal.textColor;
                        }
                        // Normal Font
                        else if (code[0] == 'n')
                        {
                            // A font code whose font argument is null leaves the font as it is,
                            // but it still starts a new label.
                            if (normalFont != null) newFont = normalFont;
                        }
                        // Bold font
                        else if (code[0] == 'x')
                        {
                            if (boldFont != null) newFont = boldFont;
                        }
                        // Italic Font
                        else if (code[0] == 'i')
                        {
                            if (italicFont != null) newFont = italicFont;
                        }
                        // Hex color code
                        else
                        {
                            // Expects exactly eight hex digits after '#', as RRGGBBAA. "#FF000080"
                            // gives red at alpha 128/255 ≈ 0.5. Any non-hex digit, or fewer than
                            // eight, logs a message and stops drawing the rest of the text.
                            string strRed = code.Substring(0, 2);
                            string strGreen = code.Substring(2, 2);
                            string strBlue = code.Substring(4, 2);
                            string strAlpha = code.Substring(6, 2);
                            
                            float red = (HexStringToInt(strRed)) / 255.0f;
                            float green = (HexStringToInt(strGreen)) / 255.0f;
                            float blue = (HexStringToInt(strBlue)) / 255.0f;
                            float alpha = (HexStringToInt(strAlpha)) / 255.0f;

                            if (red < 0 || green < 0 || blue < 0 || alpha < 0)
                            {
                                Debug.Log("Invalid color sequence");
                                // Closes the area and the two groups opened above, so that
                                // GUILayout begin and end calls stay paired.
                                GUILayout.EndHorizontal();
                                GUILayout.EndVertical();
                                GUILayout.EndArea();
                                return;
                            }

                            backupColor = new Color(red, green, blue,alpha);
                            // Together with the step below and the loop's own increment, this
                            // moves past '#' and all eight digits.
                            character += 7;
                        }

                        // Moves onto the code character, so the loop's increment steps past it.
                        character += 1;
                    }
                    // Normal characters
                    else
                    {
                        // Search for special character
                        int switchIndex = 0;
                        // The run of ordinary characters ends at the earliest '#' or backslash in
                        // the word, or at the word's end.
                        int hashIndex = textSplit[currentWord].IndexOf("#", character);
                        int backslashIndex = textSplit[currentWord].IndexOf("\\", character);

                        if (hashIndex != -1)
                        {
                            if (backslashIndex != -1)
                            {
                                if (hashIndex < backslashIndex)
                                {
                                    switchIndex = hashIndex;
                                }
                                else
                                {
                                    switchIndex = backslashIndex;
                                }
                            }
                            else
                            {
                                switchIndex = hashIndex;
                            }
                        }
                        else
                        {
                            if (backslashIndex != -1)
                            {
                                switchIndex = backslashIndex;
                            }
                            else
                            {
                                switchIndex = textSplit[currentWord].Length;
                            }
                        }

                        // Check whether special character will be in the current area
                        if (charWidth + ((switchIndex - character) * charMultiplier) >= rect.width && newline == 0)
                        {
                            newline = 1;
                        }

                        // Create new label
                        if (makeNewLabel || newline > 0)
                        {
                            GUILayout.Label(newText, style);
                            // Trailing spaces of the flushed text are turned into explicit layout
                            // space, 5 px each, and are added to the estimate at 8.5 each.
                            int trimmed = newText.Length - newText.TrimEnd(new char[]{' '}).Length;
                            GUILayout.Space(trimmed*5);
                            charWidth += (trimmed * charMultiplier);
                            newText = "";
                            makeNewLabel = false;
                            // The pending colour and font apply from here on. The font is cleared
                            // after use, so it is applied only once.
                            style.normal.textColor = backupColor;
                            if (newFont != null)
                            {
                                style.font = newFont;
                                newFont = null;
                            }
                        }
                    
                        // Each pending break closes the current row and opens another. With two
                        // breaks, the first new row gets a blank label so it has height, which
                        // leaves one empty row between the texts.
                        while (newline > 0)
                        {
                            if (alignment == TextAlignment.Left || alignment == TextAlignment.Center)
                            {
                                GUILayout.FlexibleSpace();
                            }
                            GUILayout.EndHorizontal();
                            GUILayout.BeginHorizontal(GUILayout.ExpandWidth(true), GUILayout.Width(rect.width), GUILayout.MinWidth(rect.width));
                            if (alignment == TextAlignment.Right || alignment == TextAlignment.Center)
                            {
                                GUILayout.FlexibleSpace();
                            }

                            // Create blank label to provide line-breaking
                            if (newline > 1)
                            {
                                GUILayout.Label(" ", style);
                            }
                            newline--;
                            charWidth = 0;
                        }

                        // Add character
                        newText += textSplit[currentWord].Substring(character, switchIndex - character);
                        charWidth += (switchIndex - character) * charMultiplier;
                        // Moves to the run's last character, so the loop's increment lands on the
                        // special character: in "ab#x" from 0 with a stop at 2, "ab" is added and
                        // the next step is at '#'.
                        character += (switchIndex - character - 1);
                    }
                }
            }

            // Flushes whatever text is still pending.
            GUILayout.Label(newText, style);

            if (alignment == TextAlignment.Left || alignment == TextAlignment.Center)
            {
                GUILayout.FlexibleSpace();
            }

            GUILayout.EndHorizontal();
            // Flexible space after the rows pushes them to the top of the area.
            GUILayout.FlexibleSpace();
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }
}
