namespace UI
{
    using System.Windows.Forms;

    /// <summary>
    /// Shows its message as soon as it is made, on whatever thread makes it.
    /// </summary>
    public class DialogMsg
    {
        public DialogMsg(string text)
        {
            MessageBox.Show(text, "提示");
        }
    }
}
