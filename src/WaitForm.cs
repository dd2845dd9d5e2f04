using System.Drawing;
using System.Windows.Forms;

namespace FontImport
{
    partial class WaitForm : Form
    {
        #region Members & Constructors

        private ProgressBar _progressBar;

        public WaitForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            _progressBar = new ProgressBar { Dock = DockStyle.Fill, Step = 1 };
            Controls.Add(_progressBar);
            ClientSize = new Size(300, 30);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Converting font...";
        }

        #endregion

        #region Progress

        /// <summary>
        /// The bar runs from startChar to stopChar. A start above the stop gives an empty range.
        /// </summary>
        public void SetBounds(int startChar, int stopChar)
        {
            _progressBar.Minimum = startChar;
            _progressBar.Maximum = stopChar;
        }

        public void IncValue()
        {
            // PerformStep stops at the maximum, so the last call, one past stopChar, is safe.
            _progressBar.PerformStep();
            // The conversion runs on the UI thread, so the window is repainted here.
            Refresh();
        }

        #endregion
    }
}
