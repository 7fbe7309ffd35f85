using System;
using SqliteDb;

namespace SearchTool.Database
{
    /// <summary>
    /// 扫描信息: the device number and name that belong to a MAC. scanNo is the row's own key in
    /// t_scan.
    /// </summary>
    public class ScanInfo
    {
        public int scanNo;
        public int terId;
        public string strMac;
        public string strName;

        public ScanInfo()
        {
            scanNo = 0;
            terId = 0;
            strMac = "";
            strName = "";
        }

        /// <summary>
        /// A record without a number, as a scan file gives it, gets the next one here.
        /// </summary>
        public void saveToDb(UserDb userdb)
        {
            try
            {
                if (0 == scanNo)
                {
                    scanNo = userdb.scanCollect.allocNo++;
                }
                TableOpt opt = new TableOpt(userdb);
                opt.setField("scanNo", scanNo);
                opt.setField("terId", terId);
                opt.setField("mac", strMac);
                opt.setField("name", strName);
                opt.excInsert("t_scan");
                opt.clear();
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        public void updateToDb(UserDb userdb)
        {
            userdb.execParam("UPDATE t_scan SET terId=@p0,mac=@p1,name=@p2 WHERE scanNo=@p3", terId, strMac, strName, scanNo);
        }

        public void deleteFromDb(UserDb userdb)
        {
            userdb.execParam("DELETE FROM t_scan WHERE scanNo=@p0", scanNo);
        }
    }
}
