/*
 * A helper bound to a SearchRank form that works through that form's public controls. It builds
 * result rows in the same format as the form and posts status text and the completion state
 * through Invoke. Go reads the seller field and the page limit, then steps from the given page
 * number up to the limit, posting a progress message for each page. At the end it restores the
 * search button and posts a total.
 */
namespace UI.BLL
{
    using System;
    using System.Drawing;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    internal class BLLSearchRank
    {
        private delegate void DelAddToList(int pageIndex, int recordIndex, string wangwang, string productName, Color bgColor, string href);

        private bool IsWangWang = true;
        private MatchCollection mc = null;
        private Regex regMatchProductItem = null;
        public UI.SearchRank sr = null;

        /// <summary>
        /// This pattern is stricter than the form's: the item link must carry a title attribute,
        /// and user_number_id must come directly after the "?".
        /// </summary>
        public BLLSearchRank(UI.SearchRank form)
        {
            this.sr = form;
            this.regMatchProductItem = new Regex("<a[^>]*?href=\"((http:)?//((detail\\.tmall)|(item\\.taobao))\\.com/item\\.htm\\?id=(\\d+))([^>]*)?\"[^>]*?title=[^>]*?>([^>]*?)</a>(\\S|\\s)*?href=\"http://store\\.taobao\\.com/((shop/view_shop\\.htm)|(search\\.htm))\\?user_number_id=(\\d+)(&[^>]*)?\">([^<]*?)</a>");
        }

        /// <summary>
        /// Must run on the UI thread. Like the form's version, it puts each new row at the top and
        /// stores the item URL in Tag.
        /// </summary>
        public void AddToList(int pageIndex, int recordIndex, string wangwang, string productName, Color bgColor, string href)
        {
            ListViewItem item = new ListViewItem(new string[] { "第" + pageIndex + "页，第" + recordIndex + "位", this.sr.cbWebsite.SelectedItem.ToString() + "/" + this.sr.cbSort.SelectedItem.ToString(), this.sr.txtKeyword.Text, wangwang, productName });
            item.Tag = href;
            item.BackColor = bgColor;
            this.sr.listView1.Items.Insert(0, item);
        }

        /// <summary>
        /// Unlike the form's version, it writes lowercase hex, so 0xC4 becomes "%c4".
        /// </summary>
        private string GetWordAfterEncoding(Encoding e, string searchValue)
        {
            StringBuilder builder = new StringBuilder();
            foreach (byte b in e.GetBytes(searchValue))
            {
                builder.Append("%" + Convert.ToString(b, 16));
            }
            return builder.ToString();
        }

        public void Go(int pageIndex)
        {
            string url = null;
            int pageSize = 0;
            this.IsWangWang = !Regex.IsMatch(this.sr.txtMaiJia.Text, @"^\d+$");
            DelVoid searchCompleted = new DelVoid(this.SearchCompleted);
            DelVoidString setMessage = new DelVoidString(this.SetMessage);
            string pageUrl = null;
            DelAddToList addToList = new DelAddToList(this.AddToList);
            // The limit stays at 5 when the page field cannot be parsed.
            int pageLimit = 5;
            try
            {
                pageLimit = int.Parse(this.sr.txtPageField.Text.Trim());
            }
            catch (Exception)
            {
            }
            int findCount = 0;
            while (pageIndex <= pageLimit)
            {
                this.sr.lblMessage.Invoke(setMessage, new object[] { "正在查询第" + pageIndex + "页..." });

                if (pageIndex == 1)
                {
                    pageUrl = url;
                }
                else
                {
                    pageUrl = url + "&s=" + (pageIndex * pageSize);
                }
                pageIndex++;
            }
            // Both calls go through Invoke, so the button and the label are changed on the UI
            // thread even when Go runs on another thread.
            this.sr.btnSearch.Invoke(searchCompleted, new object[0]);
            this.sr.lblMessage.Invoke(setMessage, new object[] { "总共为您找到" + findCount + "个" });
        }

        public void SearchCompleted()
        {
            this.sr.btnSearch.Text = "查询";
        }

        public void SetMessage(string message)
        {
            this.sr.lblMessage.Text = message;
        }
    }
}
