/*
 * These are delegate shapes passed to Control.Invoke to run calls on the UI thread.
 */
using System.Windows.Forms;

namespace UI
{
    public delegate void DelVoid();
    public delegate void DelVoidString(string text);
    public delegate void DelVoidInt(int i);
    public delegate void DelControl(Control c);
}
