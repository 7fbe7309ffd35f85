using System;

namespace SearchTool.Database
{
    /// <summary>
    /// The program's databases; userdb holds the scan data and the product info.
    /// </summary>
    public class DbManage
    {
        public UserDb userdb;

        public DbManage()
        {
            userdb = new UserDb();
        }

        public bool open()
        {
            try
            {
                return userdb.open();
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
                return false;
            }
        }

        public void close()
        {
            userdb.close();
        }
    }
}
