using System;

namespace SEHost32
{
    static class Program
    {
        /// <summary>
        /// frmMain reads its own arguments and closes itself when it cannot serve; shown as a
        /// dialog, such a close ends the program cleanly.
        /// </summary>
        [STAThread]
        static void Main()
        {
            using (frmMain main = new frmMain())
            {
                main.ShowDialog();
            }
        }
    }
}
