/*
 * Manages the rows of the WangWang SQLite table that belong to MySession.QQNumber, showing them in
 * a list view and adding, editing and deleting them. After each successful write, LoadWangAccount
 * rebuilds the whole list from the table. The static selectedRow holds the list index that delete
 * and update act on; the selection handler sets it, and so does adding a row. The context menu
 * only switches which of the add and update buttons is enabled. The two text boxes supply the
 * account name and password for inserts and updates, and a duplicate check runs before each write.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using UI.Lib;

namespace UI
{
    public partial class WangAccount : Form
    {
        /// <summary>
        /// Static, so it is shared by every instance of this form. It is compared with Items.Count
        /// before a delete or update.
        /// </summary>
        private static int selectedRow;

        #region 构造函数
        public WangAccount()
        {
            InitializeComponent();
        }
        #endregion

        #region 判断账户是否存在(AccountExists_ForAdd)--用于添加
        /// <summary>
        /// 判断账户是否存在
        /// </summary>
        private bool AccountExists_ForAdd(string account)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@Account", account), new SQLiteParameter("@QQNumber", MySession.QQNumber) };
            // ExecuteScalar returning null means no row has this account for the current QQNumber;
            // any match, even with another password, counts as existing.
            if (SQLiteDBHelper.ExecuteScalar("select Account from WangWang where Account=@Account and QQNumber=@QQNumber", parameters) == null)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 判断账户是否存在(AccountExists_ForUpdate)--用于修改
        /// <summary>
        /// 判断账户是否存在
        /// </summary>
        private bool AccountExists_ForUpdate(string account, string password)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@Account", account), new SQLiteParameter("@QQNumber", MySession.QQNumber) };
            // Returns true only when exactly one row matches and its trimmed account and password
            // both equal the inputs, meaning the edit would change nothing; zero or several rows
            // give false.
            DataTable dt =SQLiteDBHelper.ExecuteDataTable("select Account,Password from WangWang where Account=@Account and QQNumber=@QQNumber", parameters);
            if (dt != null)
            {
                //修改前后都是相同的内容
                if (dt.Rows.Count == 1)
                {
                    if (dt.Rows[0]["Account"].ToString().Trim() == account && dt.Rows[0]["Password"].ToString().Trim() == password)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region 窗体加载事件
        private void WangAccount_Load(object sender, EventArgs e)
        {
            LoadWangAccount();
        }
        #endregion

        #region 加载旺旺账户列表
        /// <summary>
        /// 加载旺旺账户列表
        /// </summary>
        private void LoadWangAccount()
        {
            // Cleared first so that reloading after each change does not duplicate rows.
            lvWangAccount.Items.Clear();

            SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@QQNumber", MySession.QQNumber) };
            DataTable dt = SQLiteDBHelper.ExecuteDataTable("select * from WangWang where QQNumber=@QQNumber", parameters);
            foreach (DataRow dr in dt.Rows)
            {
                // The sub-item order is relied on elsewhere: 0 is ID, 1 is account, 2 is password.
                // The designer sets the ID and password columns to width 0, so they hold data
                // without being shown.
                lvWangAccount.Items.Add(new ListViewItem(new string[] { dr["ID"].ToString().Trim(), dr["Account"].ToString().Trim(), dr["Password"].ToString().Trim(), dr["UsedTimesForEnshrineShop"].ToString().Trim(), dr["UsedTimesForEnshrineProduct"].ToString().Trim() }));
            }
            dt.Dispose();
        }
        #endregion

        #region 新增一行事件(addWangAccount_Click)
        private void btn_addWangAccount_Click(object sender, EventArgs e)
        {
            if (txtWangName.Text.Trim() != "" && txtPassword.Text.Trim() != "")
            {
                if (AccountExists_ForAdd(txtWangName.Text.Trim()))
                {
                    MessageBox.Show("该账户已经存在，添加失败");
                    return;
                }

                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@Account", txtWangName.Text.Trim()), new SQLiteParameter("@Password", txtPassword.Text.Trim()), new SQLiteParameter("@QQNumber", MySession.QQNumber) };
                if (SQLiteDBHelper.ExecuteNonQuery("insert into WangWang(Account,Password,QQNumber) values(@Account,@Password,@QQNumber)", parameters) == 1)
                {
                    LoadWangAccount();
                    // Takes the newly inserted row to be the last one returned by the reload and
                    // selects it by that index.
                    selectedRow = lvWangAccount.Items.Count - 1;
                    UnSelected();
                    lvWangAccount.Items[selectedRow].Selected = true;
                }
                else
                {
                    MessageBox.Show("添加失败");
                }
            }
            else
            {
                MessageBox.Show("旺旺名和密码都不能为空");
            }
        }
        #endregion

        #region 取消所有项的选择
        /// <summary>
        /// 取消所有项的选择
        /// </summary>
        private void UnSelected()
        {
            for (int i = 0; i < lvWangAccount.Items.Count; i++)
            {
                lvWangAccount.Items[i].Selected = false;
            }
        }
        #endregion

        private void btnClose_Click(object sender, EventArgs e)
        {
            FormPool.Main.tsmiWangWangGuanLi_Click(null, null);
        }

        private void button1_Click(object sender, EventArgs e)
        {
        }

        #region 选择某一行时，把值填充到文本框
        private void lvWangAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvWangAccount.SelectedItems!=null)
            {
                btn_addWangAccount.Enabled = true;
                btn_updateWangAccount.Enabled = true;

                //填充文本框
                try
                {
                    // SelectedIndexChanged also fires when the selection is cleared;
                    // SelectedItems[0] then throws, and the empty catch leaves the previous text
                    // in the boxes.
                    txtWangName.Text = lvWangAccount.SelectedItems[0].SubItems[1].Text.Trim();
                    txtPassword.Text = lvWangAccount.SelectedItems[0].SubItems[2].Text.Trim();
                }
                catch { }

                //获取索引值
                for (int i = 0; i < lvWangAccount.Items.Count; i++)
                {
                    if (lvWangAccount.Items[i].Selected)
                    {
                        selectedRow = i;
                        break;
                    }
                }
            }
        }
        #endregion

        #region 右键菜单打开事件

        #region 新增一行
        private void tsmi_addWangAccount_Click(object sender, EventArgs e)
        {
            btn_addWangAccount.Enabled = true;
            btn_updateWangAccount.Enabled = false;

            txtWangName.Text = "";
            txtPassword.Text = "";
        }
        #endregion

        #region 删除此行
        private void tsmi_DeleteWangAccount_Click(object sender, EventArgs e)
        {
            // Guards against an index left over from a longer list.
            if (selectedRow >= lvWangAccount.Items.Count)
            {
                return;
            }
            SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@ID", lvWangAccount.Items[selectedRow].SubItems[0].Text.Trim()) };
            if (SQLiteDBHelper.ExecuteNonQuery("delete from WangWang where ID=@ID", parameters) == 1)
            {
                LoadWangAccount();

                // If index 0 or 1 was deleted and rows remain, the first row is selected; if the
                // list is now empty, update is disabled; otherwise the row above is selected, so
                // deleting index 3 of 5 selects index 2. Each new selection runs the selection
                // handler, which updates selectedRow.
                if (selectedRow <= 1 && lvWangAccount.Items.Count > 0)
                {
                    lvWangAccount.Items[0].Selected = true;
                }
                else if (lvWangAccount.Items.Count == 0)
                {
                    btn_updateWangAccount.Enabled = false;
                }
                else
                {
                    UnSelected();
                    lvWangAccount.Items[selectedRow - 1].Selected = true;
                }
            }
            else
            {
                MessageBox.Show("删除失败");
            }
        }
        #endregion

        #region 修改此行
        /// <summary>
        /// Only switches the buttons; the text boxes keep the values of the selected row so that
        /// they can be edited.
        /// </summary>
        private void tsmi_updateWangAccount_Click(object sender, EventArgs e)
        {
            btn_addWangAccount.Enabled = false;
            btn_updateWangAccount.Enabled = true;
        }
        #endregion

        #endregion

        #region 修改旺旺账户
        private void btn_updateWangAccount_Click(object sender, EventArgs e)
        {
            if (txtWangName.Text.Trim() != "" && txtPassword.Text.Trim() != "")
            {
                // Rejects an edit that leaves both the name and the password as they already are
                // in the table.
                if (AccountExists_ForUpdate(txtWangName.Text.Trim(), txtPassword.Text.Trim()))
                {
                    MessageBox.Show("修改前后一致，修改失败");
                    return;
                }
                if (selectedRow >= lvWangAccount.Items.Count)
                {
                    return;
                }
                // The duplicate-name check runs only when the name differs from the selected
                // row's, so changing just the password is allowed.
                if (txtWangName.Text.Trim() != lvWangAccount.Items[selectedRow].SubItems[1].Text && AccountExists_ForAdd(txtWangName.Text.Trim()))
                {
                    MessageBox.Show("该账户已经存在，修改失败");
                    return;
                }

                // The row to update is found by the ID held in the hidden first column.
                SQLiteParameter[] parameters = new SQLiteParameter[] { new SQLiteParameter("@Account", txtWangName.Text.Trim()), new SQLiteParameter("@Password", txtPassword.Text.Trim()), new SQLiteParameter("@ID", lvWangAccount.Items[selectedRow].SubItems[0].Text.Trim()) };
                if (SQLiteDBHelper.ExecuteNonQuery("update WangWang set Account=@Account,Password=@Password where ID=@ID", parameters) == 1)
                {
                    MessageBox.Show("修改成功");
                    LoadWangAccount();
                    UnSelected();
                    // Reselects the same index after the reload, which relies on the query
                    // returning rows in the same order.
                    lvWangAccount.Items[selectedRow].Selected = true;
                }
                else
                {
                    MessageBox.Show("修改失败");
                }
            }
            else
            {
                MessageBox.Show("旺旺名和密码都不能为空");
            }
        }
        #endregion
    }
}
