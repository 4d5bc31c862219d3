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
                int shopTimes = int.Parse(dataRow["UsedTimesForEnshrineShop"].ToString().Trim());
                int productTimes = int.Parse(dataRow["UsedTimesForEnshrineProduct"].ToString().Trim());
                // Either count under 5 is enough, so a row with shop 5 and product 3 is still
                // chosen.
                if (shopTimes < 5 || productTimes < 5)
                {
                    NowTask.WangAccountID = dataRow["ID"].ToString().Trim();
                    return dataRow["Account"].ToString().Trim() + "|" + dataRow["Password"].ToString().Trim();
                }
            }
            dataTable.Clear();
            dataTable.Dispose();
            // "|" means no account is left; splitting it yields an empty account and an empty
            // password.
            return "|";
        }

        public static void UpdateEnshrineNum(int enshrineShop, int enshrineProduct)
        {
            // An argument of 2 adds nothing; any other value, including 1, is added as given.
            if (enshrineShop == 2)
            {
                enshrineShop = 0;
            }
            if (enshrineProduct == 2)
            {
                enshrineProduct = 0;
            }
            // Only int values are concatenated into the SQL text, and the row is matched by the
            // remembered ID together with the QQ number.
            string cmdText = "update WangWang set UsedTimesForEnshrineShop=UsedTimesForEnshrineShop+" + enshrineShop
                + ", UsedTimesForEnshrineProduct=UsedTimesForEnshrineProduct+" + enshrineProduct
                + " where ID=@ID and QQNumber=@QQNumber";
            SQLiteDBHelper.ExecuteNonQuery(cmdText, new SQLiteParameter[] { new SQLiteParameter("@ID", NowTask.WangAccountID), new SQLiteParameter("@QQNumber", MySession.QQNumber) });
        }

        public bool wangAccount()
        {
            DataTable dataTable = SQLiteDBHelper.ExecuteDataTable("select * from WangWang where QQNumber=@QQNumber order by ID desc", new SQLiteParameter[] { new SQLiteParameter("@QQNumber", MySession.QQNumber) });
            foreach (DataRow dataRow in dataTable.Rows)
            {
                int shopTimes = int.Parse(dataRow["UsedTimesForEnshrineShop"].ToString().Trim());
                int productTimes = int.Parse(dataRow["UsedTimesForEnshrineProduct"].ToString().Trim());
                if (shopTimes < 5 || productTimes < 5)
                {
                    // With shop 5 and product 2, only product favouriting is allowed.
                    TaskThread.AllowEnshrineShop = (shopTimes < 5);
                    TaskThread.AllowEnshrineProduct = (productTimes < 5);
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
