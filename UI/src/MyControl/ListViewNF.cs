namespace MyControl
{
    using System.Windows.Forms;

    /// <summary>
    /// A ListView that paints through a double buffer, so it does not flicker while rows change.
    /// </summary>
    public class ListViewNF : ListView
    {
        public ListViewNF()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
        }
    }
}
