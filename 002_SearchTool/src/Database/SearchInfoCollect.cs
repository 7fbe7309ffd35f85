/*
 * Keeps the devices found by a search, the subset in conflict, saved copies of settings that were
 * sent, and a password for each MAC. analyConflict clears every conflict flag, then marks
 * duplicate MACs, then duplicate IPs, then overlapping device addresses, adding each newly marked
 * item to conflictList and refreshing its row. analySendResult matches each saved copy to the
 * current search result by MAC and flags a password error or a send failure on that result.
 * Lookups compare the MAC text, return the first match and return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

namespace SearchTool.Database
{
    public class SearchInfoCollect
    {
        public List<SearchInfo> searchList;
        public List<SearchInfo> conflictList;   //冲突列表

        /// <summary>
        /// Saved copies that analySendResult compares with fresh search results.
        /// </summary>
        public List<SearchInfo> sendBakList;    //备份列表

        /// <summary>
        /// pswList holds at most one entry per MAC, because addPsw updates an existing entry
        /// instead of adding another.
        /// </summary>
        List<InfoPsw> pswList;

        public SearchInfoCollect()
        {
            searchList = new List<SearchInfo>();
            conflictList = new List<SearchInfo>();  //冲突列表

            sendBakList = new List<SearchInfo>();   //备份列表
            pswList = new List<InfoPsw>();      //密码列表
        }

        public SearchInfo findFromSearchList(string strMac)
        {
            return find(searchList, strMac);
        }

        public SearchInfo findFromBakList(string strMac)
        {
            return find(sendBakList, strMac);
        }

        /// <summary>
        /// Linear search for the first entry whose MAC text equals strMac; when MACs are
        /// duplicated, later entries are never returned.
        /// </summary>
        SearchInfo find(List<SearchInfo> infoList, string strMac)
        {
            foreach (SearchInfo info in infoList)
            {
                if (info.strTerMac.CompareTo(strMac) == 0)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// 分析冲突.
        /// </summary>
        public void analyConflict()
        {
            try
            {
                // Flags are cleared and rows refreshed before the checks, so a device whose
                // conflict has gone shows black again.
                conflictList.Clear();
                foreach (SearchInfo info in searchList)
                {
                    info.conflict = false;
                    info.strConflictInfo = "";
                    if (null != info.lvItem)
                    {
                        info.updateToListview();
                    }
                }

                // The order sets priority: each check marks only items not yet in conflict, so an
                // item with both a duplicate MAC and a duplicate IP keeps the MAC reason, and
                // conflictList gets each item once.
                analyMac();
                analyIp();
                analyTerId();
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }   
        }

        /// <summary>
        /// 分析MAC冲突.
        /// </summary>
        void analyMac()
        {
            try
            {
                SearchInfo iInfo;
                // Each pair is tested once, by comparing item i only with the items after it, and
                // both members of a matching pair are marked; three items give the pairs (0,1),
                // (0,2) and (1,2).
                for (int i = 0, size = searchList.Count; i < size; i++)
                {
                    iInfo = searchList[i];
                    analyMacReal(iInfo, i + 1);
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }   
        }

        void analyMacReal(SearchInfo si, int startPos)
        {
            try
            {
                SearchInfo jInfo;
                for (int j = startPos; j < searchList.Count; j++)
                {
                    jInfo = searchList[j];
                    if (si.strTerMac.CompareTo(jInfo.strTerMac) == 0)
                    {
                        if (!si.conflict)
                        {
                            si.conflict = true;
                            si.strConflictInfo = "有相同MAC地址";
                            addConflict(si);
                        }
                        if (!jInfo.conflict)
                        {
                            jInfo.conflict = true;
                            jInfo.strConflictInfo = "有相同MAC地址";
                            addConflict(jInfo);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        /// <summary>
        /// 分析IP冲突.
        /// </summary>
        void analyIp()
        {
            try
            {
                SearchInfo iInfo;
                for (int i = 0, size = searchList.Count; i < size; i++)
                {
                    iInfo = searchList[i];
                    // Items without an IP are skipped on both sides of a pair, so two devices with
                    // empty IPs are not reported as a conflict.
                    if (!string.IsNullOrEmpty(iInfo.strIp))
                    {
                        analyIpReal(iInfo, i + 1);
                    }
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }   
        }

        void analyIpReal(SearchInfo si, int startPos)
        {
            try
            {
                SearchInfo jInfo;
                for (int j = startPos; j < searchList.Count; j++)
                {
                    jInfo = searchList[j];
                    if (!string.IsNullOrEmpty(jInfo.strIp) && si.strIp.CompareTo(jInfo.strIp) == 0)
                    {
                        if (!si.conflict)
                        {
                            si.conflict = true;
                            si.strConflictInfo = "有相同IP地址";
                            addConflict(si);
                        }
                        if (!jInfo.conflict)
                        {
                            jInfo.conflict = true;
                            jInfo.strConflictInfo = "有相同IP地址";
                            addConflict(jInfo);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        /// <summary>
        /// 分析设备号冲突.
        /// </summary>
        void analyTerId()
        {
            try
            {
                TerInfo terInfo;
                SearchInfo iInfo;
                TerInfoCollect terCollect = Global.data.db.userdb.terinfoCollect;
                // i holds the count and j walks the list; every item is tested against the whole
                // list from position 0.
                for (int i = searchList.Count, j = 0; j < i; j++)
                {
                    iInfo = searchList[j];

                    // The device's idNum from the user database sets how many consecutive terIds
                    // it spans; a code not found there spans one.
                    terInfo = terCollect.find(iInfo.strCode);
                    if (null != terInfo)
                    {
                        analyTerIdReal(iInfo, terInfo.idNum, 0);
                    }
                    else
                    {
                        analyTerIdReal(iInfo, 1, 0);
                    }
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        void analyTerIdReal(SearchInfo si, int idNum, int startPos)
        {
            try
            {
                SearchInfo jInfo;
                for (int j = startPos; j < searchList.Count; j++)
                {
                    jInfo = searchList[j];
                    // Within the same commId, any other item conflicts if its terId falls in
                    // [si.terId, si.terId + idNum - 1]; for example terId 5 with idNum 3 covers 5
                    // to 7. Each item's range is tested, so an overlap shows in either order.
                    if (si != jInfo && si.commId == jInfo.commId && jInfo.terId >= si.terId && jInfo.terId <= (si.terId + idNum - 1))
                    {
                        if (!si.conflict)
                        {
                            si.conflict = true;
                            si.strConflictInfo = "设备地址冲突";
                            addConflict(si);
                        }
                        if (!jInfo.conflict)
                        {
                            jInfo.conflict = true;
                            jInfo.strConflictInfo = "设备地址冲突";
                            addConflict(jInfo);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        /// <summary>
        /// Callers add only items whose conflict flag was still false, so an item appears once per
        /// analysis; refreshing the row at once turns it red with the reason just set.
        /// </summary>
        void addConflict(SearchInfo info)
        {
            try
            {
                conflictList.Add(info);
                if (null != info.lvItem)
                {
                    info.updateToListview();
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        /// <summary>
        /// 分析发送结果.
        /// </summary>
        public void analySendResult()
        {
            try
            {
                // Each saved copy is matched by MAC to the latest search result and judged against
                // it.
                foreach (SearchInfo info in sendBakList)
                {
                    analySendResultReal(info);
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        void analySendResultReal(SearchInfo barInfo)
        {
            try
            {
                SearchInfo searchInfo = findFromSearchList(barInfo.strTerMac);
                if (null == searchInfo)
                {
                    // A device missing from the latest search gets no flag.
                    return;
                }

                // A password error on the saved copy takes precedence, and the values are then not
                // compared; flags are only set here, never cleared.
                if (barInfo.pswErr)
                {
                    searchInfo.pswErr = true;
                }
                else
                {
                    if (searchInfo.checkSendFailure(barInfo))
                    {
                        searchInfo.sendFailure = true;
                    }
                }
                searchInfo.updateToListview();
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        public string getPsw(string strMac)
        {
            try
            {
                InfoPsw info = findMac(strMac);
                if (null != info)
                {
                    return info.strPsw;
                }

                // Without a stored password, the same default as SearchInfo.strPsw is returned.
                return "123456";
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
                return "123456";
            }
        }

        /// <summary>
        /// Replaces the password of an existing MAC entry, or adds a new entry.
        /// </summary>
        public void addPsw(string strMac, string strPsw)
        {
            try
            {
                InfoPsw info = findMac(strMac);
                if (null != info)
                {
                    info.strPsw = strPsw;
                }
                else
                {
                    info = new InfoPsw();
                    info.strMac = strMac;
                    info.strPsw = strPsw;
                    pswList.Add(info);
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        InfoPsw findMac(string strMac)
        {
            try
            {
                foreach (InfoPsw info in pswList)
                {
                    if (info.strMac.CompareTo(strMac) == 0)
                    {
                        return info;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
                return null;
            }
        }
    }

    /// <summary>
    /// One MAC and password pair, kept in SearchInfoCollect.pswList.
    /// </summary>
    public class InfoPsw
    {
        public string strMac;
        public string strPsw;
    }
}
