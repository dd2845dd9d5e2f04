/*
 * Builds a WinForms window that turns a chosen Windows font and a range of char codes into C
 * source for a SYVOLIAFont. The font dialog and both range spinners feed _UpdatePreview, which
 * keeps the label and the sample text in step with the current choice. Convert builds a new
 * SYVOLIAFont from that choice, optionally optimizes it, and shows its info and C code. Save
 * writes the shown code to disk and is only enabled once a conversion has produced _font.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace FontImport
{
    partial class FontSelector : Form
    {
        #region Members & Constructors

        // Arial is the font that the code's comments take as their example.
        private Font _windowsFont = new Font("Arial", 8);
        /// <summary>
        /// Stays null until the first Convert; the save handler relies on the Save button being
        /// disabled until then.
        /// </summary>
        private SYVOLIAFont _font;

        public FontSelector()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it writes to the controls created there; it
            // fills the preview for the default range 32 to 126.
            _UpdatePreview(this, EventArgs.Empty);
        }

        #endregion

        #region Event Handlers

        private void _fontButton_Click(object sender, EventArgs e)
        {
            using (FontDialog dialog = new FontDialog())
            {
                // The dialog opens on the current font, and the font is only replaced when the
                // user picks OK.
                dialog.Font = _windowsFont;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _windowsFont = dialog.Font;
                    _UpdatePreview(sender, e);
                }
            }
        }

        private void _UpdatePreview(object sender, EventArgs e)
        {
            _fontLabel.Text = _windowsFont.Name + " " + _windowsFont.Size + " " + _windowsFont.Style;
            _previewBox.Font = _windowsFont;
            // For example, 65 to 67 gives "ABC".
            _previewBox.Text = SYVOLIAFont.GetStringFromRange((int)_startChar.Value, (int)_stopChar.Value);
        }

        private void _convertButton_Click(object sender, EventArgs e)
        {
            // The wait window shows the progress while the chars are drawn.
            _font = new SYVOLIAFont(_windowsFont, (int)_startChar.Value, (int)_stopChar.Value, true);
            if (_optimizeBox.Checked)
            {
                _font.Optimize();
            }
            // Each Convert replaces _font, so the info, the code and a later save always come from
            // the latest conversion.
            _infoBox.Text = _font.ToString();
            _codeBox.Text = _font.CompileToCCode();
            _saveButton.Enabled = true;
        }

        private void _saveButton_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "C source (*.c)|*.c|C header (*.h)|*.h";
                dialog.FileName = _font.FontName;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Writes the text shown in the code box, so .c and .h get the same content.
                    File.WriteAllText(dialog.FileName, _codeBox.Text);
                }
            }
        }

        #endregion

        #region Designer

        private Button _fontButton, _convertButton, _saveButton;
        private Label _fontLabel;
        private NumericUpDown _startChar, _stopChar;
        private CheckBox _optimizeBox;
        private TextBox _previewBox, _infoBox, _codeBox;

        private void InitializeComponent()
        {
            _fontButton = new Button { Text = "Font...", AutoSize = true };
            _fontButton.Click += _fontButton_Click;
            _fontLabel = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
            // Convert.ToChar takes 0 to 65535; 32 to 126 are the 95 printable chars.
            _startChar = new NumericUpDown { Maximum = 65535, Value = 32, Width = 60 };
            _startChar.ValueChanged += _UpdatePreview;
            _stopChar = new NumericUpDown { Maximum = 65535, Value = 126, Width = 60 };
            _stopChar.ValueChanged += _UpdatePreview;
            _optimizeBox = new CheckBox { Text = "Optimize", AutoSize = true };
            _convertButton = new Button { Text = "Convert", AutoSize = true };
            _convertButton.Click += _convertButton_Click;
            _saveButton = new Button { Text = "Save...", AutoSize = true, Enabled = false };
            _saveButton.Click += _saveButton_Click;
            FlowLayoutPanel toolBar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            toolBar.Controls.AddRange(new Control[] { _fontButton, _fontLabel,
                new Label { Text = "Start char:", AutoSize = true, Anchor = AnchorStyles.Left }, _startChar,
                new Label { Text = "Stop char:", AutoSize = true, Anchor = AnchorStyles.Left }, _stopChar,
                _optimizeBox, _convertButton, _saveButton });
            _previewBox = new TextBox { Dock = DockStyle.Top, Height = 60, Multiline = true, ReadOnly = true };
            _infoBox = new TextBox { Dock = DockStyle.Top, Height = 130, Multiline = true, ReadOnly = true };
            _codeBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, WordWrap = false,
                ScrollBars = ScrollBars.Both, Font = new Font(FontFamily.GenericMonospace, 9) };
            // Docking starts with the last control, so the code box fills what is left.
            Controls.AddRange(new Control[] { _codeBox, _infoBox, _previewBox, toolBar });
            ClientSize = new Size(720, 520);
            Text = "FontImport";
        }

        #endregion
    }
}
