/*
 * Picks a chat account stored in the local SQLite WangWang table for the current QQ number, and
 * tracks how often each has been used to favourite a shop or a product. Both lookups scan rows
 * newest ID first and stop at the first whose shop count or product count is below 5.
 * GetWangAccount stores the chosen ID in NowTask.WangAccountID, which UpdateEnshrineNum later uses
 * to add to that row's counts, so it must run first. wangAccount picks no account and only sets
 * the TaskThread flags saying which kind of favouriting is still allowed.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Windows.Forms;
using UI.Hib;
using UI.Lib;
using UI.Mod;

namespace UI
{
    public class JudgeWangAccount
    {
        public static string GetWangAccount()
        {
            DataTable dataTable = SQLiteDBHelper.ExecuteDataTable("select * from WangWang where QQNumber=@QQNumber order by ID desc", new SQLiteParameter[] { new SQLiteParameter("@QQNumber", MySession.QQNumber) });
            foreach (DataRow dataRow in dataTable.Rows)
            {
                int num = int.Parse(dataRow["UsedTimesForEnshrineShop"].ToString().Trim());
                int num2 = int.Parse(dataRow["UsedTimesForEnshrineProduct"].ToString().Trim());
                // Either count under 5 is enough, so a row with shop 5 and product 3 is still
                // chosen.
                if (num < 5 || num2 < 5)
                {
                    NowTask.WangAccountID = dataRow["ID"].ToString().Trim();
                    return dataRow["Account"].ToString().Trim() + "|" + dataRow["Password"].ToString().Trim();
                }
            }
            dataTable.Clear();
            dataTable.Dispose();
            // "|" means no account is left; splitting it yields an empty account and an empty
            // password.
            string result = "|";
            return result;
        }

        public static void UpdateEnshrineNum(int EnshrineShop, int EnshrineProduct)
        {
            // An argument of 2 adds nothing; any other value, including 1, is added as given.
            if (EnshrineShop == 2)
            {
                EnshrineShop = 0;
            }
            if (EnshrineProduct == 2)
            {
                EnshrineProduct = 0;
            }
            // Only int values are concatenated into the SQL text, and the row is matched by the
            // remembered ID together with the QQ number.
            string cmdText = string.Concat(new string[]
			{
				"update WangWang set UsedTimesForEnshrineShop=UsedTimesForEnshrineShop+",
				EnshrineShop.ToString(),
				", UsedTimesForEnshrineProduct=UsedTimesForEnshrineProduct+",
				EnshrineProduct.ToString(),
				" where ID=@ID and QQNumber=@QQNumber"
			});
            SQLiteDBHelper.ExecuteNonQuery(cmdText, new SQLiteParameter[] { new SQLiteParameter("@ID", NowTask.WangAccountID), new SQLiteParameter("@QQNumber", MySession.QQNumber) });
        }

        public bool wangAccount()
        {
            DataTable dataTable = SQLiteDBHelper.ExecuteDataTable("select * from WangWang where QQNumber=@QQNumber order by ID desc", new SQLiteParameter[] { new SQLiteParameter("@QQNumber", MySession.QQNumber) });
            foreach (DataRow dataRow in dataTable.Rows)
            {
                int num = int.Parse(dataRow["UsedTimesForEnshrineShop"].ToString().Trim());
                int num2 = int.Parse(dataRow["UsedTimesForEnshrineProduct"].ToString().Trim());
                if (num < 5 || num2 < 5)
                {
                    // With shop 5 and product 2, only product favouriting is allowed.
                    TaskThread.AllowEnshrineShop = (num < 5);
                    TaskThread.AllowEnshrineProduct = (num2 < 5);
                    return true;
                }
            }
            TaskThread.AllowEnshrineShop = false;
            TaskThread.AllowEnshrineProduct = false;
            dataTable.Dispose();
            return false;
        }
    }
}
