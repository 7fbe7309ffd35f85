using System;
using SqliteDb;

namespace SearchTool.Database
{
    /// <summary>
    /// 产品信息 of one product code: idNum is how many device numbers a terminal of this code
    /// takes; the rest is handed to the center.
    /// </summary>
    public class TerInfo
    {
        public string strCode;
        public byte idNum;
        public byte zoneNum;
        public byte outputNum;
        public byte surpportLcd;
        public byte terType;

        public TerInfo()
        {
            strCode = "";
            idNum = 1;
        }

        public void saveToDb(UserDb userdb)
        {
            try
            {
                TableOpt opt = new TableOpt(userdb);
                opt.setField("code", strCode);
                opt.setField("idNum", idNum);
                opt.setField("zoneNum", zoneNum);
                opt.setField("outputNum", outputNum);
                opt.setField("surpportLcd", surpportLcd);
                opt.setField("terType", terType);
                opt.excInsert("t_terinfo");
                opt.clear();
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        /// <summary>
        /// strOldCode is the code the row had before the edit.
        /// </summary>
        public void updateToDb(UserDb userdb, string strOldCode)
        {
            userdb.execParam("UPDATE t_terinfo SET code=@p0,idNum=@p1,zoneNum=@p2,outputNum=@p3,surpportLcd=@p4,terType=@p5 WHERE code=@p6",
                strCode, idNum, zoneNum, outputNum, surpportLcd, terType, strOldCode);
        }

        public void deleteFromDb(UserDb userdb)
        {
            userdb.execParam("DELETE FROM t_terinfo WHERE code=@p0", strCode);
        }
    }
}
