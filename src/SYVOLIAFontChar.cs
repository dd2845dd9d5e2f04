using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace FontImport
{
    class SYVOLIAFontChar
    {
        #region Properties

        public char Char
        {
            get { return _char; }
        }

        public List<List<bool>> PixelData
        {
            get { return _pixelData; }
        }

        #endregion

        #region Functions

        public static Size MeasureChar(char glyph, Font font)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = _CreateGraphics(bitmap))
            {
                return TextRenderer.MeasureText(graphics, glyph.ToString(), font, Size.Empty, _flags);
            }
        }

        private static Graphics _CreateGraphics(Bitmap bitmap)
        {
            Graphics graphics = Graphics.FromImage(bitmap);
            // One bit per pixel, so each pixel is plainly set or clear; TextRenderer follows the hint.
            graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
            return graphics;
        }

        #endregion

        #region Members & Constructors

        // No padding around the glyph, so its pixels start in the first column.
        private const TextFormatFlags _flags = TextFormatFlags.NoPadding;
        private SYVOLIAFont _font;
        private char _char;
        private List<List<bool>> _pixelData = new List<List<bool>>();

        // A field, not a property, because the font decrements Size.Height in place.
        public Size Size;

        public SYVOLIAFontChar(SYVOLIAFont font, char glyph)
        {
            _font = font;
            _char = glyph;
            Size = new Size(MeasureChar(glyph, font.WindowsFont).Width, font.MaxCharSize.Height);
            using (Bitmap bitmap = new Bitmap(font.MaxCharSize.Width, font.MaxCharSize.Height))
            {
                using (Graphics graphics = _CreateGraphics(bitmap))
                {
                    graphics.Clear(Color.White);
                    TextRenderer.DrawText(graphics, glyph.ToString(), font.WindowsFont, Point.Empty, Color.Black, _flags);
                }
                for (int y = 0; y < Size.Height; ++y)
                {
                    List<bool> row = new List<bool>();
                    for (int x = 0; x < Size.Width; ++x)
                    {
                        row.Add(bitmap.GetPixel(x, y).GetBrightness() < 0.5f);
                    }
                    _pixelData.Add(row);
                }
            }
        }

        #endregion

        #region Optimization

        /// <summary>
        /// Drops the blank columns at the right edge. Blank rows are trimmed by the font, since a
        /// row goes only when it is blank in every char.
        /// </summary>
        public void Optimize()
        {
            while (Size.Width > 0 && !_pixelData.Exists(row => row[Size.Width - 1]))
            {
                foreach (List<bool> row in _pixelData)
                {
                    row.RemoveAt(Size.Width - 1);
                }
                Size.Width--;
            }
        }

        #endregion

        #region Compiling

        /// <summary>
        /// The width, then each row in LineSizeBytes bytes, the leftmost pixel in the highest bit.
        /// </summary>
        public byte[] CompileChar()
        {
            // Read at compile time, since Optimize can change the font's width.
            int lineSize = _font.LineSizeBytes;
            byte[] data = new byte[1 + lineSize * Size.Height];
            data[0] = (byte)Size.Width;
            for (int y = 0; y < Size.Height; ++y)
            {
                for (int x = 0; x < Size.Width; ++x)
                {
                    if (_pixelData[y][x])
                    {
                        data[1 + y * lineSize + (x >> 3)] |= (byte)(0x80 >> (x & 7));
                    }
                }
            }
            return data;
        }

        #endregion
    }
}
