// Stand-in for the server's store: the accounts and coin changes that its handlers share, read from
// the data folder at start and kept in memory.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandInServer
{
    public partial class Account
    {
        public string QQNumber;
        public string Password;
        public long CustomerID;
        public decimal Balance;
        /// <summary>The login ID of the account's latest login; 0 before any.</summary>
        public long LoginID;
        public string LastIP = "";
        public string CurrentIP = "";
    }

    /// <summary>One change of an account's coins.</summary>
    public class CoinRecord
    {
        public long CustomerID;
        public DateTime Time;
        public decimal Amount;
        public decimal Balance;
        public string Reason;
    }

    /// <summary>What the server knows, read from the data folder at start and kept in memory.</summary>
    public static partial class Store
    {
        public static string DataFolder;
        /// <summary>This server's own address, as ip.html lists it.</summary>
        public static string Host;
        public static string Version = "1.0.0.0";
        public static List<Account> Accounts = new List<Account>();
        public static List<CoinRecord> CoinRecords = new List<CoinRecord>();
        private static long lastLoginID = 0;

        /// <summary>
        /// accounts.txt: one account a line, QQNumber|Password|CustomerID|Balance;
        /// version.txt: the published program version.
        /// </summary>
        public static void Load(string dataFolder, int port)
        {
            DataFolder = dataFolder;
            Host = "127.0.0.1:" + port;
            Accounts.Clear();
            foreach (string[] f in Lines("accounts.txt"))
            {
                Accounts.Add(new Account { QQNumber = f[0], Password = f[1], CustomerID = long.Parse(f[2]), Balance = decimal.Parse(f[3]) });
            }
            foreach (string[] f in Lines("version.txt"))
            {
                Version = f[0];
            }
            LoadTasks();
            LoadAccountRecords();
            LoadConfigFiles();
        }

        // Each part of the server that keeps data of its own reads it here, in its own file.
        static partial void LoadTasks();
        static partial void LoadAccountRecords();
        static partial void LoadConfigFiles();

        /// <summary>The data file's lines, split on '|'; blank lines and lines starting with '#' left out.</summary>
        public static IEnumerable<string[]> Lines(string file)
        {
            string path = Path.Combine(DataFolder, file);
            if (!File.Exists(path))
            {
                yield break;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length > 0 && !line.StartsWith("#"))
                {
                    yield return line.Split('|');
                }
            }
        }

        /// <summary>Adds the amount (negative to take) to the account's coins and records the change.</summary>
        public static void ChangeBalance(Account a, decimal amount, string reason)
        {
            a.Balance += amount;
            CoinRecords.Add(new CoinRecord { CustomerID = a.CustomerID, Time = DateTime.Now, Amount = amount, Balance = a.Balance, Reason = reason });
        }

        public static long NewLoginID()
        {
            lastLoginID = Math.Max(lastLoginID + 1, DateTime.Now.Ticks / TimeSpan.TicksPerSecond);
            return lastLoginID;
        }

        /// <summary>The account that a UI post names by CustomerID, QQNumber and LoginPassword; null when none fits.</summary>
        public static Account Find(Request r)
        {
            foreach (Account a in Accounts)
            {
                if (a.CustomerID.ToString() == r["CustomerID"] && a.QQNumber == r["QQNumber"] && a.Password == r["LoginPassword"])
                {
                    return a;
                }
            }
            return null;
        }
    }
}
