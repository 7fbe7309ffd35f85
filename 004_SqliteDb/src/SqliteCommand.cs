/*
 * Wraps one SQLiteCommand handed out by SqliteDatabase.getCommand so that several statements can
 * run on it inside one transaction: beginTransaction, then any number of execNonQuery or
 * execReader calls, then endTransaction, then close. Every method but the constructor catches its
 * exceptions and reports them through SqliteTrace. Where a method has a result, it returns false,
 * -1 or null instead of throwing.
 */
using System;
using System.Data.SQLite;

namespace SqliteDb
{
    public class SqliteCommand
    {
        private SQLiteCommand command;
        /// <summary>
        /// Holds the transaction between a successful beginTransaction and the next endTransaction,
        /// whose finally block always sets it back to null.
        /// </summary>
        private SQLiteTransaction transaction;
        public SqliteCommand(SQLiteCommand cmd)
        {
            command = cmd;
        }

        /// <summary>
        /// Disposes only the command; the connection it runs on stays open until
        /// SqliteDatabase.close.
        /// </summary>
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

        public bool beginTransaction()
        {
            try
            {
                // On failure false is returned and transaction keeps its value, null once an
                // endTransaction has run, so the endTransaction that follows returns false.
                transaction = command.Connection.BeginTransaction();
                return true;
            }
            catch(Exception ex)
            {
                SqliteTrace.trace(ex);
                return false;
            }
            
        }

        /// <summary>
        /// Commits and returns true; when the commit fails it returns false, and the transaction is
        /// rolled back as it is disposed.
        /// </summary>
        public bool endTransaction()
        {
            try
            {
                transaction.Commit();
                return true;
            }
            catch(Exception ex)
            {
                SqliteTrace.trace(ex);
                return false;
            }
            finally
            {
                if (null != transaction)
                {
                    transaction.Dispose();
                    transaction = null;
                }
            }
            
        }

        /// <summary>
        /// Overwrites CommandText, so statements on one wrapper run one after another. Returns the
        /// driver's affected-row count, or -1 on any exception.
        /// </summary>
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

        /// <summary>
        /// The reader is only wrapped here, not read. The caller must call close on the returned
        /// SqliteReader, and a null return means the statement failed and was traced.
        /// </summary>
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
