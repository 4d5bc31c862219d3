// Stand-in for the CCWin skin library's message box: the one member the login program calls,
// handed on to the plain Windows Forms message box.
using System.Windows.Forms;

namespace CCWin
{
    public static class MessageBoxEx
    {
        public static DialogResult Show(string text)
        {
            return MessageBox.Show(text);
        }
    }
}
