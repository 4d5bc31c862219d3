using System;
using System.Collections;
using System.Windows.Forms;

namespace UI {
	/// <summary>
	/// Orders list rows by the date in column SortColumn; a text that is no date comes first.
	/// Descending reverses the order.
	/// </summary>
	public class MySorterDate : IComparer {
		public int SortColumn;

		public SortOrder SortOrder;

		public int Compare(object x, object y) {
			DateTime dx, dy;
			DateTime.TryParse(((ListViewItem)x).SubItems[this.SortColumn].Text, out dx);
			DateTime.TryParse(((ListViewItem)y).SubItems[this.SortColumn].Text, out dy);
			int result = DateTime.Compare(dx, dy);
			return this.SortOrder == SortOrder.Descending ? -result : result;
		}
	}
}
