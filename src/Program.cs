using System;
using System.Windows.Forms;

namespace FontImport
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created, otherwise it throws.
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until the selector window closes.
            Application.Run(new FontSelector());
        }
    }
}
