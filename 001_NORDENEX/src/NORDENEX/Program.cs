using System;
using System.Windows.Forms;

namespace NORDENEX
{
    static class Program
    {
        /// <summary>
        /// Entry point. MainForm_Load opens any files named on the command line.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
