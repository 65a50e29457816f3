/*
 * Sets the language from the current culture and puts the licence path beside the executable,
 * before the main form loads.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace FenmeTec
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Localization.SetLanguage(Localization.GetLanguage());
            Licence.FilePath = Path.Combine(Application.StartupPath, "licence.json");
            Application.EnableVisualStyles();
            Application.Run(new Form1());
        }
    }
}
