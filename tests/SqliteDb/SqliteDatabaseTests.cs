/*
 * Checks the SQLite wrapper against files beside the program: creation with a password and start
 * version, reading rows by position and by name, insert and update through TableOpt, and
 * transactions on a command from getCommand. Each test starts from a deleted file so that open
 * reports e_create.
 */
using System.IO;
using System.Text;
using System.Windows.Forms;
using SqliteDb;
using Xunit;

namespace Tests.SqliteDb
{
    public class SqliteDatabaseTests
    {
        /// <summary>
        /// Deletes any earlier copy and returns the name with a leading backslash, the form open
        /// resolves against the startup folder.
        /// </summary>
        private static string fresh(string name)
        {
            File.Delete(Application.StartupPath + "\\" + name);
            return "\\" + name;
        }

        private static SqliteDatabase openNew(string name)
        {
            SqliteDatabase db = new SqliteDatabase();
            // A missing file is created rather than opened, so e_create confirms the old copy is
            // gone.
            Assert.Equal(SqliteDatabase.EOpenType.e_create, db.open(fresh(name), "secret"));
            return db;
        }

        [Fact]
        public void OpenCreatesAnEncryptedFileWithItsVersionAndOpensItAgainOnlyWithItsPassword()
        {
            string name = fresh("version.db");
            SqliteDatabase db = new SqliteDatabase();
            // Set before open so the created t_version table stores 7.
            db.startVersion = 7;
            Assert.Equal(SqliteDatabase.EOpenType.e_create, db.open(name, "secret"));
            db.close();

            byte[] head = new byte[16];
            using (FileStream fs = File.OpenRead(Application.StartupPath + name))
            {
                fs.Read(head, 0, head.Length);
            }
            // A plain SQLite file starts with this 16-byte header; its absence shows the stored
            // pages are encrypted.
            Assert.NotEqual("SQLite format 3\0", Encoding.ASCII.GetString(head));

            Assert.Equal(SqliteDatabase.EOpenType.e_open, db.open(name, "secret"));
            SqliteReader reader = db.execReader("SELECT versionId FROM t_version");
            Assert.True(reader.read());
            Assert.Equal(7, reader.getInt32(0));
            reader.close();
            db.close();

            // A wrong password gives e_failure instead of an open database.
            Assert.Equal(SqliteDatabase.EOpenType.e_failure, new SqliteDatabase().open(name, "wrong"));
        }

        [Fact]
        public void ExecNonQueryAndExecReaderReadRowsByPositionAndByName()
        {
            SqliteDatabase db = openNew("reader.db");
            db.execNonQuery("CREATE TABLE t_item(id INT, name TEXT, price REAL, data BLOB)");
            Assert.Equal(1, db.execNonQuery("INSERT INTO t_item VALUES(3, '名称', 2.5, x'0102')"));
            // A failing statement answers -1 rather than throwing; a failing query likewise
            // answers null.
            Assert.Equal(-1, db.execNonQuery("INSERT INTO t_missing VALUES(1)"));

            SqliteReader reader = db.execReader("SELECT id, name, price, data FROM t_item");
            Assert.True(reader.read());
            Assert.Equal(3, reader.getInt32(0));
            Assert.Equal("名称", reader.getString(1));
            Assert.Equal(2.5, reader.getDouble(2));
            Assert.Equal(new byte[] { 1, 2 }, reader.getBytes(3));
            Assert.False(reader.isNull(1));
            Assert.Equal("名称", reader.getString("name"));
            Assert.Equal(2.5, reader.getDouble("price"));
            // The value is converted to long before comparing, so the check does not depend on
            // getValue's boxed type.
            Assert.Equal(3L, System.Convert.ToInt64(reader.getValue("id")));
            Assert.False(reader.read());
            reader.close();
            Assert.Null(db.execReader("SELECT * FROM t_missing"));
            db.close();
        }

        [Fact]
        public void TableOptInsertsAndUpdatesThroughParametersAndDoesNothingWithoutFields()
        {
            SqliteDatabase db = openNew("tableopt.db");
            db.execNonQuery("CREATE TABLE t_ter(code TEXT, num INT)");

            TableOpt opt = new TableOpt(db);
            // With no fields set, insert and update do nothing and answer 0.
            Assert.Equal(0, opt.excInsert("t_ter"));
            // The quote in it's reaches the table intact through setField, while the where text
            // given to excUpdate is raw SQL and must double the quote itself.
            opt.setField("code", "it's");
            opt.setField("num", 4);
            Assert.Equal(1, opt.excInsert("t_ter"));
            opt.clear();

            opt = new TableOpt(db);
            Assert.Equal(0, opt.excUpdate("t_ter", "code='it''s'"));
            opt.setField("num", 9);
            Assert.Equal(1, opt.excUpdate("t_ter", "code='it''s'"));
            opt.clear();

            SqliteReader reader = db.execReader("SELECT code, num FROM t_ter");
            Assert.True(reader.read());
            Assert.Equal("it's", reader.getString(0));
            Assert.Equal(9, reader.getInt32(1));
            reader.close();
            db.close();
        }

        [Fact]
        public void TransactionThroughGetCommandCommitsItsStatements()
        {
            SqliteDatabase db = openNew("transaction.db");
            SqliteCommand cmd = db.getCommand();
            // Statements run between beginTransaction and endTransaction are committed together;
            // the count of 3 confirms the commit.
            cmd.beginTransaction();
            cmd.execNonQuery("CREATE TABLE t_log(n INT)");
            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(1, cmd.execNonQuery("INSERT INTO t_log VALUES(" + i + ")"));
            }
            cmd.endTransaction();
            SqliteReader reader = cmd.execReader("SELECT COUNT(*) FROM t_log");
            Assert.True(reader.read());
            Assert.Equal(3, reader.getInt32(0));
            reader.close();

            // a commit that a deferred foreign key refuses fails and is rolled back, so what is
            // written after it is kept
            db.execNonQuery("PRAGMA foreign_keys = ON");
            db.execNonQuery("CREATE TABLE t_parent(id INTEGER PRIMARY KEY)");
            // The deferred reference is checked only at commit, so the insert of child 7 succeeds
            // and the commit then fails.
            db.execNonQuery("CREATE TABLE t_child(pid INT REFERENCES t_parent(id) DEFERRABLE INITIALLY DEFERRED)");
            Assert.True(cmd.beginTransaction());
            cmd.execNonQuery("INSERT INTO t_child VALUES(7)");
            Assert.False(cmd.endTransaction());
            Assert.Equal(1, db.execNonQuery("INSERT INTO t_parent VALUES(7)"));
            cmd.close();
            db.close();
            // Reopening from disk shows the later parent row was kept and the refused child row
            // was not.
            Assert.Equal(SqliteDatabase.EOpenType.e_open, db.open("\\transaction.db", "secret"));
            reader = db.execReader("SELECT (SELECT COUNT(*) FROM t_parent), (SELECT COUNT(*) FROM t_child)");
            Assert.True(reader.read());
            Assert.Equal(new[] { 1, 0 }, new[] { reader.getInt32(0), reader.getInt32(1) });
            reader.close();
            db.close();
        }
    }
}
