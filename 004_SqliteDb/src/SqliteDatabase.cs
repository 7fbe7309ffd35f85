/*
 * Opens or creates a password-protected SQLite file under the application's startup folder and
 * keeps the connection in the public connect field. SqliteCommand and TableOpt objects are built
 * on that field. open chooses between keying an existing file and creating a new one, which gets a
 * t_version table seeded with startVersion. execNonQuery and execReader make a throwaway command
 * per call, while getCommand hands out a reusable one for transactions. Failures are traced and
 * turned into e_failure, -1 or null.
 */
using System;
using System.Data.SQLite;

namespace SqliteDb
{
    public class SqliteDatabase
    {
        /// <summary>
        /// Lets the caller tell a freshly created file, which still needs its tables, from an
        /// existing one; e_failure covers any exception inside open.
        /// </summary>
        public enum EOpenType
        {
            e_create,
            e_open,
            e_failure
        }
        /// <summary>
        /// Written into t_version only when open creates the file, so it must be set before that
        /// call.
        /// </summary>
        public int startVersion;
        public SQLiteConnection connect;
        public SqliteDatabase()
        {
            startVersion = 0;
            connect = null;
        }

        public EOpenType open(string strName,string strPsw)
        {
            try
            {
                // Plain concatenation, so strName needs its own leading separator: startup path
                // C:\App with "\data.db" gives C:\App\data.db, but with "data.db" it gives
                // C:\Appdata.db.
                string name = System.Windows.Forms.Application.StartupPath + strName;
                connect = new SQLiteConnection("Data Source =" + name);
                if(System.IO.File.Exists(name))
                {
                    // An existing file gets its key before Open.
                    connect.SetPassword(strPsw);
                    connect.Open();
                    // The key is checked only when the file is first read: a wrong one throws here.
                    new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master", connect).ExecuteScalar();
                    return EOpenType.e_open;
                }
                else
                {
                    connect.Open();
                    // Open creates the new file unencrypted, and ChangePassword keys it before any
                    // table is written.
                    connect.ChangePassword(strPsw);
                    createVersionTable();
                    return EOpenType.e_create;
                }
                
            }
            catch(Exception ex)
            {
                SqliteTrace.trace(ex);
                return EOpenType.e_failure;
            }
            
        }

        public void close()
        {
            try
            {
                if(connect == null)
                {
                    return;
                }
                connect.Close();
                connect.Dispose();
                connect = null;
            }
            catch(Exception ex)
            {
                SqliteTrace.trace(ex);
            }
        }

        public int execNonQuery(string strSql)
        {
            try
            {
                using (SQLiteCommand cmd = connect.CreateCommand())
                {
                    cmd.CommandText = strSql;
                    return cmd.ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                SqliteTrace.trace(ex);
                return -1;
            }
        }

        public SqliteReader execReader(string strSql)
        {
            try
            {
                using (SQLiteCommand cmd = connect.CreateCommand())
                {
                    cmd.CommandText = strSql;
                    SQLiteDataReader Result = cmd.ExecuteReader();
                    SqliteReader reader = new SqliteReader(Result);
                    return reader;
                }
            }
            catch(Exception ex)
            {
                SqliteTrace.trace(ex);
                return null;
            }
        }

        /// <summary>
        /// Each call creates a new command that the caller owns and must close; all of them share
        /// connect.
        /// </summary>
        public SqliteCommand getCommand()
        {
            try
            {
                SQLiteCommand cmd = connect.CreateCommand();
                SqliteCommand scmd = new SqliteCommand(cmd);
                return scmd;
            }
            catch(Exception ex)
            {
                SqliteTrace.trace(ex);
                return null;
            }
        }

        private void createVersionTable()
        {
            try
            {
                execNonQuery(@"CREATE TABLE t_version
                    (
                        versionId INT NOT NULL,
                        subVersionId INT DEFAULT 0,
                        createTime DATETIME,
                        remark TEXT
                    )");
                // The time is local, to the second. execNonQuery traces its errors and returns -1
                // rather than throwing, so open still reports e_create if this setup fails.
                string s = string.Format("INSERT INTO t_version(versionId,subVersionId,createTime,remark) VALUES({0},0,'{1}','remark')",startVersion,System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                execNonQuery(s);
            }
            catch(Exception ex)
            {
                SqliteTrace.trace(ex);
            }
        }


    }
}
