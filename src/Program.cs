/*
 * Starts the Windows Forms application: it sets visual styles and GDI text rendering before any
 * window exists, then runs FormSeoMain until it closes.
 */
using System;
using System.Windows.Forms;
using renronix.talravio.seo.biz;

namespace renronix
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormSeoMain());
        }
    }
}
