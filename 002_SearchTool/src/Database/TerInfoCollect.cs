using System;
using System.Collections.Generic;
using SqliteDb;

namespace SearchTool.Database
{
    public class TerInfoCollect
    {
        public List<TerInfo> terList;

        public TerInfoCollect()
        {
            terList = new List<TerInfo>();
        }

        public void load(UserDb userdb)
        {
            try
            {
                terList.Clear();
                SqliteReader reader = userdb.execReader("SELECT code,idNum,zoneNum,outputNum,surpportLcd,terType FROM t_terinfo ORDER BY code");
                while (reader.read())
                {
                    TerInfo info = new TerInfo();
                    info.strCode = reader.getString(0);
                    info.idNum = (byte)reader.getInt32(1);
                    info.zoneNum = (byte)reader.getInt32(2);
                    info.outputNum = (byte)reader.getInt32(3);
                    info.surpportLcd = (byte)reader.getInt32(4);
                    info.terType = (byte)reader.getInt32(5);
                    terList.Add(info);
                }
                reader.close();
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        /// <summary>
        /// The product info of a terminal's code, or null.
        /// </summary>
        public TerInfo find(string strCode)
        {
            foreach (TerInfo info in terList)
            {
                if (0 == string.Compare(info.strCode, strCode))
                {
                    return info;
                }
            }
            return null;
        }
    }
}
