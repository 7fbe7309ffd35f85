/*
 * Holds one device found by a search: its addresses, ports, identifiers, name and version, plus
 * flags for conflict, password and send errors, and a link to its row in a list view.
 * addToListview builds that row and keeps it, updateToListview later rewrites it in place, and
 * both colour it red when getErrorInfo returns any text. The same type also serves as a saved copy
 * of settings: copy fills one object from another, and checkSendFailure compares a later search
 * result with such a copy, reporting a failure when any compared value differs.
 */
using System;
using DaldeVex;
using System.Windows.Forms;
using System.Drawing;

namespace SearchTool.Database
{
    /// <summary>
    /// 搜索到的信息
    /// </summary>
    public class SearchInfo
    {
        public bool changed;    //是否被修改

        public Byte commId;
        public Byte terId;
        public Byte dhcpFlg;
        public Byte centerId;
        public Byte srvModel;
        /// <summary>
        /// Eight bytes are allocated, but makeStrMac reads only the first six; SearchInfoCollect
        /// looks entries up by strTerMac, not by this array.
        /// </summary>
        public byte[] mac;
        public Byte codeId;
        public UInt16 masterId;
        public UInt16 subId;
        public Int32 onlineTime;
        public Int32 centerPort;
        public Int32 terPort;

        public String strCenterIp;
        public string strTerName;
        public string strCode;
        public string strVersion;
        public string strIp;
        public string strTerMac;

        public string strGateWay;
        public string strMask;

        public string strPsw;
        public bool pswErr;
        public bool sendFailure;
        public bool conflict;

        public Byte oldCommId;
        public Byte oldTerId;
        public string strConflictInfo;

        /// <summary>
        /// lvItem is set by addToListview and lets updateToListview edit the existing row; while it
        /// is null, updates do nothing.
        /// </summary>
        public Remote remote;
        public ListViewItem lvItem;

        public object tag;

        /// <summary>
        /// Values here hold until a search result fills the fields; strCenterIp, strTerName,
        /// strCode, strVersion, strGateWay and strMask start as null, which matters for the string
        /// comparisons in checkSendFailure.
        /// </summary>
        public SearchInfo()
        {
            changed = false;
            commId = 0;
            terId = 0;
            dhcpFlg = 0;
            centerId = 1;
            srvModel = 0;

            mac = new byte[8];
            onlineTime = 0;
            centerPort = 4015;
            terPort = 4035;

            remote = null;
            lvItem = null;
            conflict = false;
            strConflictInfo = "";
            // The same default password that SearchInfoCollect.getPsw returns when no password is
            // stored for a MAC.
            strPsw = "123456";
            strIp = "";
            strTerMac = "";
            sendFailure = false;
            pswErr = false;
            conflict = false;

            tag = null;
        }

       

        /// <summary>
        /// 生成实时探测搜索到的以太地址.
        /// </summary>
        /// <returns></returns>
        public string makeStrMac()
        {
            // Uses the first six bytes of mac, giving twelve uppercase hex digits.
            return Common.macToStr(mac);
        }

        /// <summary>
        /// 获取错误信息.
        /// </summary>
        /// <returns></returns>
        public string getErrorInfo()
        {
            try
            {
                // Reasons are joined in a fixed order (conflict, password error, send failure)
                // with "; " between them; a conflict plus a send failure gives the conflict
                // reason, then "; 发送失败". An empty result means no error.
                string strTerState = "";
                if (conflict)
                {
                    strTerState += strConflictInfo;
                }

                if (pswErr)
                {
                    if (string.IsNullOrEmpty(strTerState))
                    {
                        strTerState += "密码错误";
                    }
                    else
                    {
                        strTerState += "; 密码错误";
                    }
                }
                if (sendFailure)
                {
                    if (string.IsNullOrEmpty(strTerState))
                    {
                        strTerState += "发送失败";
                    }
                    else
                    {
                        strTerState += "; 发送失败";
                    }
                }

                return strTerState;
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
                return "";
            }
        }

        /// <summary>
        /// 搜索到的信息加到列表框.
        /// </summary>
        /// <returns></returns>
        public ListViewItem addToListview()
        {
            try
            {
                ListViewItem item = new ListViewItem();
                // Column order is code, version, name, IP, MAC, comm id, ter id, center IP, center
                // port, online time, ter port, gateway, mask, DHCP, state; updateToListview
                // depends on this order.
                item.Text = this.strCode;
                item.SubItems.Add(this.strVersion);
                item.SubItems.Add(this.strTerName);
                item.SubItems.Add(this.strIp);
                item.SubItems.Add(this.strTerMac);
                item.SubItems.Add(this.commId.ToString());

                item.SubItems.Add(this.terId.ToString());

                item.SubItems.Add(this.strCenterIp);
                item.SubItems.Add(this.centerPort.ToString());
                item.SubItems.Add(this.onlineTime.ToString());
                item.SubItems.Add(this.terPort.ToString());
                item.SubItems.Add(this.strGateWay);
                item.SubItems.Add(this.strMask);
                // Only a dhcpFlg of exactly 1 shows as allowed; any other value shows as not
                // allowed.
                item.SubItems.Add(1 == this.dhcpFlg ? "允许" : "不允许");

                string strTerState = getErrorInfo();
                item.SubItems.Add(strTerState);

                if (string.IsNullOrEmpty(strTerState))
                {
                    item.ForeColor = Color.Black;
                }
                else
                {
                    item.ForeColor = Color.Red;
                }

                // Tag links the row back to this object, and lvItem keeps the reverse link for
                // later updates.
                item.Tag = this;
                lvItem = item;
                return item;
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
                return null;
            }
        }

        /// <summary>
        /// 将搜索信息更新到列表框
        /// </summary>
        public void updateToListview()
        {
            try
            {
                if (null == lvItem)
                {
                    return;
                }
                // Starts at sub-item 2 because 0 is the code and 1 the version, which are not
                // refreshed; each following index must match the column order set in
                // addToListview.
                int i = 2;
                lvItem.SubItems[i++].Text = this.strTerName;
                lvItem.SubItems[i++].Text = this.strIp;
                lvItem.SubItems[i++].Text = this.strTerMac;
                lvItem.SubItems[i++].Text = this.commId.ToString();

                lvItem.SubItems[i++].Text = this.terId.ToString();
                lvItem.SubItems[i++].Text = this.strCenterIp;
                lvItem.SubItems[i++].Text = this.centerPort.ToString();
                lvItem.SubItems[i++].Text = this.onlineTime.ToString();
                lvItem.SubItems[i++].Text = this.terPort.ToString();
                lvItem.SubItems[i++].Text = this.strGateWay;
                lvItem.SubItems[i++].Text = this.strMask;
                lvItem.SubItems[i++].Text = 1 == this.dhcpFlg ? "允许" : "不允许";

                string strTerState = getErrorInfo();
                lvItem.SubItems[i++].Text = strTerState;

                if (string.IsNullOrEmpty(strTerState))
                {
                    lvItem.ForeColor = Color.Black;
                }
                else
                {
                    lvItem.ForeColor = Color.Red;
                }
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }

        /// <summary>
        /// 到搜索到的发送结果是否失败.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool checkSendFailure(SearchInfo info)
        {
            try
            {
                // Compares this search result with info, the saved copy; a difference in any
                // compared value counts as a failure. The MAC, password, code, version and
                // srvModel are not compared.
                if (this.commId != info.commId || this.terId != info.terId || this.dhcpFlg != info.dhcpFlg
                    || this.codeId != info.codeId || this.masterId != info.masterId || this.subId != info.subId)
                {
                    return true;
                }

                if (this.onlineTime != info.onlineTime || this.terPort != info.terPort || this.centerPort != info.centerPort
                    || this.centerId != info.centerId)
                {
                    return true;
                }
                // CompareTo is called on this object's field, so a null field here throws; the
                // catch logs it and reports no failure.
                if (strCenterIp.CompareTo(info.strCenterIp) != 0)
                {
                    return true;
                }

                if (strTerName.CompareTo(info.strTerName) != 0)
                {
                    return true;
                }

                if (strIp.CompareTo(info.strIp) != 0)
                {
                    return true;
                }

                if (strGateWay.CompareTo(info.strGateWay) != 0)
                {
                    return true;
                }

                if (strMask.CompareTo(info.strMask) != 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
                return false;
            }
        }

        /// <summary>
        /// 复制一个对象.
        /// </summary>
        /// <param name="info"></param>
        public void copy(SearchInfo info)
        {
            try
            {
                // Copies the settable values that checkSendFailure compares, plus the password;
                // the MAC, code, version, error flags and list row keep their values.
                this.commId = info.commId;
                this.terId = info.terId;
                this.dhcpFlg = info.dhcpFlg;
                this.centerId = info.centerId;
                this.codeId = info.codeId;
                this.masterId = info.masterId;
                this.subId = info.subId;
                this.onlineTime = info.onlineTime;
                this.terPort = info.terPort;
                this.centerPort = info.centerPort;
                this.strCenterIp = info.strCenterIp;

                this.strTerName = info.strTerName;
                this.strIp = info.strIp;
                this.strGateWay = info.strGateWay;
                this.strMask = info.strMask;
                this.strPsw = info.strPsw;
            }
            catch (Exception e)
            {
                Global.log.outputException(e);
            }
        }
    }
}
