/*
 * Enables visual styles before any form exists, then runs the main form's message loop on this STA
 * thread.
 */
using System;
using System.Windows.Forms;

namespace VideoCapture
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainFrm());
        }
    }
}
