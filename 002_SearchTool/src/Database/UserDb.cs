using System;
using System.Data.SQLite;
using SqliteDb;

namespace SearchTool.Database
{
    /// <summary>
    /// user.db beside the program, password-protected: t_scan holds the scan data and t_terinfo the
    /// product info. Both are loaded when the file opens.
    /// </summary>
    public class UserDb : SqliteDatabase
    {
        private const string DB_NAME = "\\user.db";
        private const string DB_PSW = "sEarch#2016";

        public ScanInfoCollect scanCollect;
        public TerInfoCollect terinfoCollect;

        public UserDb()
        {
            startVersion = 1;
            scanCollect = new ScanInfoCollect();
            terinfoCollect = new TerInfoCollect();
        }

        public bool open()
        {
            try
            {
                EOpenType openType = open(DB_NAME, DB_PSW);
                if (EOpenType.e_failure == openType)
                {
                    return false;
                }
                if (EOpenType.e_create == openType)
                {
                    createTables();
                }
                scanCollect.load(this);
                terinfoCollect.load(this);
                return true;
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
                return false;
            }
        }

        private void createTables()
        {
            execNonQuery(@"CREATE TABLE t_scan
                (
                    scanNo INTEGER PRIMARY KEY,
                    terId INT NOT NULL,
                    mac TEXT NOT NULL,
                    name TEXT
                )");
            execNonQuery(@"CREATE TABLE t_terinfo
                (
                    code TEXT PRIMARY KEY,
                    idNum INT NOT NULL,
                    zoneNum INT DEFAULT 0,
                    outputNum INT DEFAULT 0,
                    surpportLcd INT DEFAULT 0,
                    terType INT DEFAULT 0
                )");
        }

        /// <summary>
        /// Runs one statement with its values bound to @p0, @p1, ...; -1 on failure.
        /// </summary>
        public int execParam(string strSql, params object[] values)
        {
            try
            {
                using (SQLiteCommand cmd = connect.CreateCommand())
                {
                    cmd.CommandText = strSql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    }
                    return cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
                return -1;
            }
        }
    }
}
