/*
 * Tests SYVOLIAFont and FontSelector by parsing the C code that CompileToCCode produces. A header
 * block is checked against the labelled numbers in the generated comment, and each char block
 * against its pixel data and MSB-first bit layout. Optimize must trim blank rows and columns
 * without dropping set pixels, and an empty range must give a header-only font. The last test
 * drives the form through reflection, as a user would.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xunit;

namespace FontImport.Tests
{
    public class SYVOLIAFontTests
    {
        #region Helper Functions

        /// <summary>
        /// All tests draw with this one font, so block sizes from separate calls can be compared.
        /// </summary>
        private static readonly Font _dejaVu = new Font("DejaVu Sans", 10);

        // The hex values after each comment of the C array: the header, then one block per char.
        private static List<int[]> _Blocks(string code)
        {
            return code.Substring(code.IndexOf("#include")).Split(new[] { "*/" }, StringSplitOptions.None).Skip(1)
                .Select(block => Regex.Matches(block.Split('/')[0], "0x([0-9a-f]+)").Cast<Match>()
                    .Select(match => Convert.ToInt32(match.Groups[1].Value, 16)).ToArray())
                .ToList();
        }

        private static int _Comment(string code, string name)
        {
            // Reads the number after a label such as "| Line size: " in the generated comment; a
            // missing label makes int.Parse throw and the test fail.
            return int.Parse(Regex.Match(code, "\\| " + name + ": (\\d+)").Groups[1].Value);
        }

        private static T _Field<T>(object form, string name)
        {
            // Reads private instance fields by name, so renaming a control field in FontSelector
            // breaks these tests.
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        #endregion

        [Fact]
        public void CompiledCodeAgreesWithItsHeaderComment()
        {
            string code = new SYVOLIAFont(_dejaVu, 'A', 'C', false).CompileToCCode();
            List<int[]> blocks = _Blocks(code);
            int lineSize = _Comment(code, "Line size");
            int charSize = _Comment(code, "Char size");

            Assert.Contains("g_Font_DejaVu_Sans_10[]", code);
            // A fractional size must not put a '.' or ',' into the C array name.
            Assert.Contains("g_Font_DejaVu_Sans_8_25[]", new SYVOLIAFont(new Font("DejaVu Sans", 8.25f), 'A', 'A', false).CompileToCCode());
            // Each char block is one width byte followed by lineSize bytes per row, so (charSize -
            // 1) / lineSize is the row count; for example, a charSize of 25 with a lineSize of 2
            // gives 12 rows.
            Assert.Equal(new[] { 100, 'A', 'C', lineSize, (charSize - 1) / lineSize }, blocks[0]);
            // The header plus one block each for 'A', 'B' and 'C'.
            Assert.Equal(4, blocks.Count);
            Assert.All(blocks.Skip(1), block => Assert.Equal(charSize, block.Length));
            // The Font size label counts every byte, the header included.
            Assert.Equal(_Comment(code, "Font size"), blocks.Sum(block => block.Length));
        }

        [Fact]
        public void OptimizeTrimsBlankRowsAndColumns()
        {
            SYVOLIAFont font = new SYVOLIAFont(_dejaVu, 'A', 'C', false);
            List<int[]> before = _Blocks(font.CompileToCCode());
            font.Optimize();
            List<int[]> after = _Blocks(font.CompileToCCode());
            int lineSize = after[0][3];
            int height = after[0][4];
            List<int[]> chars = after.Skip(1).ToList();

            Assert.True(height < before[0][4]);
            // At least one char keeps pixels in its first row, and one keeps pixels in its last
            // row, so trimming stops at the first and last rows that hold ink.
            Assert.Contains(chars, block => block.Skip(1).Take(lineSize).Any(b => b != 0));
            Assert.Contains(chars, block => block.Skip(1 + (height - 1) * lineSize).Any(b => b != 0));
            for (int i = 0; i < chars.Count; ++i)
            {
                Assert.InRange(chars[i][0], 1, before[i + 1][0]);
                // The rightmost column keeps a set pixel in some row.
                int column = chars[i][0] - 1;
                // Column c sits in byte c >> 3 under mask 0x80 >> (c & 7); for example, column 10
                // is byte 1, mask 0x20.
                Assert.Contains(Enumerable.Range(0, height), y => (chars[i][1 + y * lineSize + (column >> 3)] & (0x80 >> (column & 7))) != 0);
            }
        }

        [Fact]
        public void CompiledCharMatchesItsPixelsBitForBit()
        {
            SYVOLIAFont font = new SYVOLIAFont(_dejaVu, 'A', 'C', false);
            SYVOLIAFontChar ch = new SYVOLIAFontChar(font, 'B');
            byte[] data = ch.CompileChar();

            Assert.Equal(ch.Size.Width, data[0]);
            // This keeps the bit comparison below from passing trivially on an empty glyph.
            Assert.Contains(true, ch.PixelData.SelectMany(row => row));
            for (int y = 0; y < ch.Size.Height; ++y)
            {
                for (int x = 0; x < font.LineSizeBytes * 8; ++x)
                {
                    bool bit = (data[1 + y * font.LineSizeBytes + (x >> 3)] & (0x80 >> (x & 7))) != 0;
                    // Bits past the width in a row's last byte must be zero.
                    Assert.Equal(x < ch.Size.Width && ch.PixelData[y][x], bit);
                }
            }
        }

        [Fact]
        public void StartAboveStopGivesHeaderOnlyFont()
        {
            SYVOLIAFont font = new SYVOLIAFont(_dejaVu, 'C', 'A', false);
            font.Optimize();
            List<int[]> blocks = _Blocks(font.CompileToCCode());

            Assert.Single(blocks);
            // With start 'C' above stop 'A' the header holds a line size and a height of 0, and
            // Optimize must not throw.
            Assert.Equal(new[] { 100, 'C', 'A', 0, 0 }, blocks[0]);
        }

        [Fact]
        public void ConvertButtonShowsInfoAndCodeOfTheRange()
        {
            using (FontSelector form = new FontSelector())
            {
                // PerformClick only raises Click on a button that can be selected, so the form has
                // to be visible.
                form.Show();
                // Setting Value raises ValueChanged, which refreshes the preview that is checked
                // below.
                _Field<NumericUpDown>(form, "_startChar").Value = 'A';
                _Field<NumericUpDown>(form, "_stopChar").Value = 'C';
                _Field<CheckBox>(form, "_optimizeBox").Checked = true;
                _Field<Button>(form, "_convertButton").PerformClick();

                Assert.Equal("ABC", _Field<TextBox>(form, "_previewBox").Text);
                Assert.Contains("Start char: 65, Stop char: 67, Number of chars: 3", _Field<TextBox>(form, "_infoBox").Text);
                Assert.Equal(4, _Blocks(_Field<TextBox>(form, "_codeBox").Text).Count);
                Assert.True(_Field<Button>(form, "_saveButton").Enabled);
            }
        }
    }
}
