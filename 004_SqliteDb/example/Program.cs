/*
 * Runs the SqliteDb library end to end: it opens or creates the file, inserts a row through
 * TableOpt, runs two statements in one transaction on a command, then lists every row.
 */
using System;
using SqliteDb;

namespace SqliteDbExample
{
    /// <summary>
    /// Example: a password-protected database beside the program, rows written with TableOpt and
    /// in a transaction, then read back.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            SqliteDatabase db = new SqliteDatabase();
            db.startVersion = 1;
            SqliteDatabase.EOpenType openType = db.open("\\example.db", "example");
            Console.WriteLine("open: {0}", openType);
            if (SqliteDatabase.EOpenType.e_failure == openType)
            {
                return;
            }
            // The table is made only when open reports a new file, so a later run reuses the
            // existing table and its rows.
            if (SqliteDatabase.EOpenType.e_create == openType)
            {
                db.execNonQuery("CREATE TABLE t_device(name TEXT, terId INT)");
            }

            TableOpt opt = new TableOpt(db);
            opt.setField("name", "大门");
            opt.setField("terId", 1);
            opt.excInsert("t_device");
            opt.clear();

            SqliteCommand cmd = db.getCommand();
            // Both statements run between beginTransaction and endTransaction on the same command.
            // The update touches every row: on a new file 大门 goes from 1 to 11 and 后门 from 2 to
            // 12, and each later run adds two rows and another 10 to all.
            cmd.beginTransaction();
            cmd.execNonQuery("INSERT INTO t_device VALUES('后门', 2)");
            cmd.execNonQuery("UPDATE t_device SET terId = terId + 10");
            cmd.endTransaction();
            cmd.close();

            SqliteReader reader = db.execReader("SELECT name, terId FROM t_device");
            while (reader.read())
            {
                // Columns can be read by position or by name; here column 0 is name, and terId is
                // read by its name.
                Console.WriteLine("{0} {1}", reader.getString(0), reader.getInt32("terId"));
            }
            reader.close();
            db.close();
        }
    }
}
