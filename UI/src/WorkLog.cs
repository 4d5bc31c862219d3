using System;
using System.Data.SQLite;
using UI.Lib;

namespace UI
{
    public static class WorkLog
    {
        /// <summary>
        /// Stores the message for the logged-in account, with the time in the format that
        /// LogManager's query compares.
        /// </summary>
        public static void Save(string message)
        {
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@Time", DateTime.Now.ToString("yy/MM/dd HH:mm:ss")),
                new SQLiteParameter("@Message", message),
                new SQLiteParameter("@QQNumber", MySession.QQNumber)
            };
            SQLiteDBHelper.ExecuteNonQuery("insert into WorkLog(Time,Message,QQNumber) values(@Time,@Message,@QQNumber)", parameters);
        }
    }
}
