/*
 * Runs an action against a control on that control's UI thread, marshalling synchronously through
 * Invoke when called from another thread.
 */
using System;
using System.Windows.Forms;

namespace SEHost32
{
    public static class MyExtensions
    {
        public static void InvokeIfRequired<T>(this T c, Action<T> action) where T : Control
        {
            if (c.InvokeRequired)
            {
                c.Invoke(new Action(() => action(c)));
            }
            else
            {
                action(c);
            }
        }
    }
}
