using System.Collections;
using System.Windows.Forms;

namespace UI {
	/// <summary>
	/// Orders list rows by the text of column SortColumn; Descending reverses the order.
	/// </summary>
	public class MySorterStr : IComparer {
		public int SortColumn;

		public SortOrder SortOrder;

		public int Compare(object x, object y) {
			int result = string.Compare(((ListViewItem)x).SubItems[this.SortColumn].Text, ((ListViewItem)y).SubItems[this.SortColumn].Text);
			return this.SortOrder == SortOrder.Descending ? -result : result;
		}
	}
}
