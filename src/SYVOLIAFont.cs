/*
 * Turns a range of character codes in a Windows font into a monochrome bitmap font and writes it
 * out as a C byte array. The constructor makes two passes over the glyphs. The first finds the
 * largest glyph cell, and the second builds one SYVOLIAFontChar per glyph, optionally showing a
 * progress window. Optimize is optional; it trims rows that are blank in every glyph and narrows
 * the cell. All byte-size properties are derived from _maxCharSize and the glyph count, so they
 * and the compiled output reflect Optimize only if it runs before CompileToCCode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FontImport
{
    class SYVOLIAFont
    {
        #region Properties

        public string FontName
        {
            get { return _fontName; }
        }

        public Font WindowsFont
        {
            get { return _windowsFont; }
        }

        public Size MaxCharSize
        {
            get { return _maxCharSize; }
        }

        /// <summary>
        /// Bytes per pixel row, which is the width rounded up to whole bytes: width 9 gives
        /// (8&gt;&gt;3)+1 = 2, width 8 gives (7&gt;&gt;3)+1 = 1.
        /// </summary>
        public int LineSizeBytes
        {
            get { return ((_maxCharSize.Width - 1) >> 3) + 1; }
        }

        private int CharSizeBytes
        {
            get { return LineSizeBytes * _maxCharSize.Height; }
        }

        /// <summary>
        /// One leading width byte followed by the bitmap, matching the per-character layout written
        /// by CompileToCCode.
        /// </summary>
        private int CharOffsetSizeBytes
        {
            get { return 1 + CharSizeBytes; }
        }

        private int FontHeaderBytes
        {
            get { return 5; } // type, start, stop, linesize, maxheight
        }

        /// <summary>
        /// For example, a 9x12 cell has 2-byte lines, 24 bitmap bytes and 25 bytes per character,
        /// so 95 characters give 95*25+5 = 2380 bytes.
        /// </summary>
        private int FontSizeBytes
        {
            get { return (CharOffsetSizeBytes * _chars.Count) + FontHeaderBytes; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Both bounds are inclusive, and the result is empty when startChar &gt; stopChar.
        /// Convert.ToChar throws OverflowException for codes outside 0..65535.
        /// </summary>
        public static string GetStringFromRange(int startChar, int stopChar)
        {
            StringBuilder strBuilder = new StringBuilder();
            for (int currentChar = startChar; currentChar <= stopChar; ++currentChar)
            {
                strBuilder.Append(Convert.ToChar(currentChar));
            }
            return strBuilder.ToString();
        }
        #endregion

        #region Members & Constructors

        private string _fontName;
        private Font _windowsFont;
        private int _startChar;
        private int _stopChar;
        private Size _maxCharSize;
        /// <summary>
        /// Written as the first header value; nothing in this class changes it.
        /// </summary>
        private int _fontType = 100;
        private List<SYVOLIAFontChar> _chars = new List<SYVOLIAFontChar>();

        /// <summary>
        /// A stopChar below startChar yields an empty font with a zero-sized cell.
        /// </summary>
        public SYVOLIAFont(Font windowsFont, int startChar, int stopChar, bool showWaitForm)
        {
            // setup members
            _fontName = windowsFont.Name + " " + windowsFont.Size + (windowsFont.Bold ? " Bold" : "") + (windowsFont.Italic ? " Italic" : "");
            _windowsFont = windowsFont;
            _startChar = startChar;
            _stopChar = stopChar;
            WaitForm waitForm = null;
            if (showWaitForm)
            {
                // make progress bar visible
                waitForm = new WaitForm();
                // The bar's bounds are the character codes themselves, and the loop below advances
                // it once per glyph.
                waitForm.SetBounds(_startChar, _stopChar);
                waitForm.Show();
            }
            string glyphs = GetStringFromRange(startChar, stopChar);

            // measure size of font
            _maxCharSize = new Size();
            foreach (char glyph in glyphs)
            {
                Size charSize = SYVOLIAFontChar.MeasureChar(glyph, windowsFont);
                if (_maxCharSize.Width < charSize.Width)
                {
                    _maxCharSize.Width = charSize.Width;
                }
                if (_maxCharSize.Height < charSize.Height)
                {
                    _maxCharSize.Height = charSize.Height;
                }
            }

            // parse characters
            foreach (char glyph in glyphs)
            {
                if (showWaitForm)
                {
                    waitForm.IncValue();
                }
                _chars.Add(new SYVOLIAFontChar(this, glyph));
            }
            if (showWaitForm)
            {
                waitForm.Close();
            }
        }

        #endregion

        #region Optimization

        /// <summary>
        /// The top loop keeps testing row 0 because each removal shifts the next row up to index 0.
        /// The bottom loop recomputes the last index from the reduced height on each call. If every
        /// row is blank, the height reaches 0 and the bounds check in _OptimizeLine stops the
        /// second loop.
        /// </summary>
        public void Optimize()
        {
            while (_OptimizeLine(0)) ;
            while (_OptimizeLine(_maxCharSize.Height - 1)) ;
            foreach (SYVOLIAFontChar ch in _chars)
            {
                ch.Optimize();
            }
            // The width is recomputed from the characters, so LineSizeBytes may shrink. The height
            // is not recomputed here; it already comes from the row trimming above.
            _maxCharSize.Width = 0;
            foreach (SYVOLIAFontChar ch in _chars)
            {
                if (_maxCharSize.Width < ch.Size.Width)
                {
                    _maxCharSize.Width = ch.Size.Width;
                }
            }
        }

        /// <summary>
        /// A row is removed only when no character has a set pixel in it. It is removed from every
        /// character at the same index so that rows stay aligned across the font.
        /// </summary>
        private bool _OptimizeLine(int line)
        {
            if (line < 0 || line >= _maxCharSize.Height)
            {
                return false;
            }
            foreach (SYVOLIAFontChar ch in _chars)
            {
                foreach (bool bit in ch.PixelData[line])
                {
                    if (bit == true)
                    {
                        return false;
                    }
                }
            }
            foreach (SYVOLIAFontChar ch in _chars)
            {
                ch.Size.Height--;
                ch.PixelData.RemoveAt(line);
            }
            _maxCharSize.Height--;
            return true;
        }

        #endregion

        #region Compiling

        // header consists of: fonttype, startchar, stopchar, linesize (bytes), height
        public string CompileToCCode()
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.AppendLine("/****************************************************************\\");
            strBuilder.AppendFormat("| SYVOLIA Font: {0}", FontName);
            strBuilder.AppendLine();
            strBuilder.AppendLine("| Font created by SolnoNix (c) 2oo7, 2oo8 Alex Sample");
            strBuilder.AppendLine("| Please respect the copyright of the original font.");
            strBuilder.AppendLine("|-----------------------------------------------------------------");
            strBuilder.AppendLine("| Font Type: uncompressed");
            strBuilder.AppendFormat("| Start char: {0}, stop char: {1}, number of chars: {2}", _startChar, _stopChar, _chars.Count);
            strBuilder.AppendLine();
            strBuilder.AppendFormat("| Max char size: {0}", _maxCharSize);
            strBuilder.AppendLine();
            strBuilder.AppendFormat("| Line size: {0} bytes", LineSizeBytes);
            strBuilder.AppendLine();
            strBuilder.AppendFormat("| Char size: {0} bytes", CharOffsetSizeBytes);
            strBuilder.AppendLine();
            strBuilder.AppendFormat("| Header size: {0} bytes", FontHeaderBytes);
            strBuilder.AppendLine();
            strBuilder.AppendFormat("| Font size: {0} bytes", FontSizeBytes);
            strBuilder.AppendLine();
            strBuilder.AppendLine("\\****************************************************************/");
            strBuilder.AppendLine();
            strBuilder.AppendLine("#include \"SYVOLIA/SYVOLIA.h\"");
            strBuilder.AppendLine();
            // Each char that a C name can't hold becomes an underscore, so "Arial 8.25 Bold" gives
            // g_Font_Arial_8_25_Bold.
            strBuilder.AppendFormat("syvolia_FontRawData    g_Font_{0}[] = ", Regex.Replace(FontName, "[^0-9A-Za-z_]", "_"));
            strBuilder.AppendLine();
            strBuilder.AppendLine("    {");
            string indent = new string(' ', 8);
            strBuilder.AppendLine(indent + "/* Font Header (type, start, stop, linesize, height): */");
            // Header order must match the comment above it: type, start, stop, bytes per line,
            // height.
            strBuilder.AppendFormat("{0}{1}, {2}, {3}, {4}, {5},", indent, _ValToC(_fontType), _ValToC(_startChar), _ValToC(_stopChar), _ValToC(LineSizeBytes), _ValToC(_maxCharSize.Height));
            foreach (SYVOLIAFontChar ch in _chars)
            {
                strBuilder.AppendLine();
                strBuilder.AppendLine();
                strBuilder.AppendFormat("{0}/* Character Data \"{1}\" (width, {2} data bytes): */", indent, ch.Char, CharSizeBytes);
                strBuilder.AppendLine();
                strBuilder.Append(indent);
                // Every byte is followed by ", ", including the last one of the final character.
                foreach (byte dataByte in ch.CompileChar())
                {
                    strBuilder.AppendFormat("{0}, ", _ValToC(dataByte));
                }
            }
            // Drops the trailing ", " left by the last data byte so the initializer ends cleanly
            // before the closing brace.
            strBuilder.Remove(strBuilder.Length-2, 2);
            strBuilder.AppendLine();
            strBuilder.AppendLine("    };");
            return strBuilder.ToString();
        }

        #region Helper Functions

        /// <summary>
        /// The "x2" format pads to at least two lowercase hex digits, so 10 becomes 0x0a, 255
        /// becomes 0xff and 300 becomes 0x12c.
        /// </summary>
        private string _ValToC(int val)
        {
            return string.Format("0x{0}", val.ToString("x2"));
        }

        /// <summary>
        /// Argument {9} is the font name and {0} is the line break; this reports the same
        /// statistics as the C header comment.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Font Name: {9}{0}Font Type: uncompressed{0}Start char: {1}, Stop char: {2}, Number of chars: {3}{0}Max char size: {4}{0}Line size: {5} Bytes{0}Char size: {6} Bytes{0}Header size: {7} Bytes{0}Font Size: {8} Bytes",
                Environment.NewLine, _startChar, _stopChar, _chars.Count, _maxCharSize, LineSizeBytes, CharOffsetSizeBytes, FontHeaderBytes, FontSizeBytes, FontName);
        }

        #endregion

        #endregion
    }
}
