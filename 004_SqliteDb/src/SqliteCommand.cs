using System;
using System.Data.SQLite;

namespace SqliteDb
{
    /// <summary>
    /// Reuses one SQLiteCommand for every statement; each call overwrites CommandText, so only one
    /// reader should be open at a time.
    /// </summary>
    public class SqliteCommand
    {
        private SQLiteCommand command;
        private SQLiteTransaction transaction;
        public SqliteCommand(SQLiteCommand cmd)
        {
            command = cmd;
        }

        public void close()
        {
            try
            {
                command.Dispose();
            }
            catch(Exception ex)
            {
                SqliteTrace.trace(ex);
            }
        }

        public void beginTransaction()
        {
            try
            {
                // On failure transaction stays null or keeps its earlier value, and endTransaction
                // then commits that value or throws and traces.
                transaction = command.Connection.BeginTransaction();
            }
            catch(Exception ex)
            {
                SqliteTrace.trace(ex);
            }
            
        }

        /// <summary>
        /// Commits only; there is no rollback path, and an uncommitted transaction is left for
        /// disposal to discard.
        /// </summary>
        public void endTransaction()
        {
            try
            {
                transaction.Commit();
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
                command.CommandText = strSql;
                int result = command.ExecuteNonQuery();
                return result;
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
                command.CommandText = strSql;
                SQLiteDataReader Result = command.ExecuteReader();
                SqliteReader reader = new SqliteReader(Result);
                return reader;
            }
            catch(Exception ex)
            {
                SqliteTrace.trace(ex);
                return null;
            }
        }
    }
}
