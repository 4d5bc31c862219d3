/*
 * Reads and writes the version row of the local ConfigFileVersion table: one value each for
 * cities, two Taobao category files, two Tmall category files and the user agent.
 * GetConfigFileVersion joins them with '|' in that order, and UpdateConfigFileVersion expects an
 * array in the same order.
 */
namespace UI
{
    using System;
    using System.Data;
    using System.Data.SQLite;
    using UI.Lib;

    internal class ConfigFileVersion
    {
        public static string GetConfigFileVersion()
        {
            string cmdText = "select * from ConfigFileVersion";
            DataTable table = SQLiteDBHelper.ExecuteDataTable(cmdText, null);
            if (table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                return (row["Citys"].ToString().Trim() + "|" + row["TaoBaoCategory1"].ToString().Trim() + "|" + row["TaoBaoCategory2"].ToString().Trim() + "|" + row["TmallCategory1"].ToString().Trim() + "|" + row["TmallCategory2"].ToString().Trim() + "|" + row["UserAgent"].ToString().Trim());
            }
            // With no row, five separators still split into six empty versions, so callers can
            // index all six.
            return "|||||";
        }

        public static void UpdateConfigFileVersion(string[] versions)
        {
            // Has no WHERE clause, so every row is updated, and on an empty table nothing is
            // stored; versions must hold at least six elements or indexing throws.
            string cmdText = "update ConfigFileVersion set Citys=@Citys, TaoBaoCategory1=@TaoBaoCategory1, TaoBaoCategory2=@TaoBaoCategory2, TmallCategory1=@TmallCategory1, TmallCategory2=@TmallCategory2, UserAgent=@UserAgent";
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@Citys", versions[0]),
                new SQLiteParameter("@TaoBaoCategory1", versions[1]),
                new SQLiteParameter("@TaoBaoCategory2", versions[2]),
                new SQLiteParameter("@TmallCategory1", versions[3]),
                new SQLiteParameter("@TmallCategory2", versions[4]),
                new SQLiteParameter("@UserAgent", versions[5])
            };
            SQLiteDBHelper.ExecuteNonQuery(cmdText, parameters);
        }
    }
}
