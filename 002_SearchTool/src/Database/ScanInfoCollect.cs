using System;
using System.Collections.Generic;
using SqliteDb;

namespace SearchTool.Database
{
    /// <summary>
    /// The scan records in t_scan order; allocNo is the next free scanNo.
    /// </summary>
    public class ScanInfoCollect
    {
        public List<ScanInfo> scanList;
        public int allocNo;

        public ScanInfoCollect()
        {
            scanList = new List<ScanInfo>();
            allocNo = 1;
        }

        public void load(UserDb userdb)
        {
            try
            {
                scanList.Clear();
                allocNo = 1;
                SqliteReader reader = userdb.execReader("SELECT scanNo,terId,mac,name FROM t_scan ORDER BY scanNo");
                while (reader.read())
                {
                    ScanInfo info = new ScanInfo();
                    info.scanNo = reader.getInt32(0);
                    info.terId = reader.getInt32(1);
                    info.strMac = reader.getString(2);
                    info.strName = reader.isNull(3) ? "" : reader.getString(3);
                    scanList.Add(info);
                    allocNo = info.scanNo + 1;
                }
                reader.close();
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        /// <summary>
        /// MACs match without regard to case, as ScanFrm compares them.
        /// </summary>
        public int findPos(string strMac)
        {
            for (int i = 0; i < scanList.Count; i++)
            {
                if (0 == string.Compare(scanList[i].strMac, strMac, true))
                {
                    return i;
                }
            }
            return -1;
        }

        public ScanInfo find(string strMac)
        {
            int pos = findPos(strMac);
            return -1 == pos ? null : scanList[pos];
        }

        public void clearAll(UserDb userdb)
        {
            userdb.execNonQuery("DELETE FROM t_scan");
            scanList.Clear();
            allocNo = 1;
        }
    }
}
