using System;
using System.IO;
using System.Windows.Forms;

namespace NORTALIA.Control.Programmer
{
    static class Program
    {
        /// <summary>
        /// The exe's folder; both editors keep devices.xml there.
        /// </summary>
        internal static string exePath = Path.GetDirectoryName(typeof(Program).Assembly.Location);

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
