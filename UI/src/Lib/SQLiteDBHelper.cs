/*
 * Runs SQL against a local SQLite file, opening a new connection for each call and closing it when
 * that call ends. Open builds the schema the first time the file is missing, and Command attaches
 * the optional parameters before any of the three public methods executes.
 */
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;

namespace UI.Lib
{
    /// <summary>
    /// The program's local database, one file beside UI.exe; a missing file is made from
    /// schema.sql, which ships beside it.
    /// </summary>
    public static class SQLiteDBHelper
    {
        public static string DbFile = Path.Combine(Application.StartupPath, "UI.db");

        private static SQLiteConnection Open()
        {
            // The file is checked before the connection opens, because opening a missing SQLite
            // file creates it empty and the check would then always find it.
            bool create = !File.Exists(DbFile);
            SQLiteConnection connection = new SQLiteConnection("Data Source=" + DbFile);
            connection.Open();
            if (create)
            {
                // The whole schema script is passed as one command text and run once.
                using (SQLiteCommand command = new SQLiteCommand(File.ReadAllText(Path.Combine(Application.StartupPath, "schema.sql")), connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            return connection;
        }

        private static SQLiteCommand Command(SQLiteConnection connection, string cmdText, SQLiteParameter[] parameters)
        {
            SQLiteCommand command = new SQLiteCommand(cmdText, connection);
            // A null array means the command runs with no parameters.
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            return command;
        }

        public static DataTable ExecuteDataTable(string cmdText, SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = Open())
            using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(Command(connection, cmdText, parameters)))
            {
                DataTable table = new DataTable();
                // The rows are copied into the table before the using blocks close the connection,
                // so the returned table stays readable afterwards.
                adapter.Fill(table);
                return table;
            }
        }

        public static int ExecuteNonQuery(string cmdText, SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = Open())
            {
                return Command(connection, cmdText, parameters).ExecuteNonQuery();
            }
        }

        public static object ExecuteScalar(string cmdText, SQLiteParameter[] parameters)
        {
            using (SQLiteConnection connection = Open())
            {
                // Returns the first column of the first row, or null when no row comes back.
                return Command(connection, cmdText, parameters).ExecuteScalar();
            }
        }
    }
}
